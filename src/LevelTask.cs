/// <summary>
/// One task of a level: a count task (Key "act_produce_bread", Target 5 units) or a building task
/// (Key "bakery", Target level 2, Count the highest level of a bakery on the map).
/// </summary>
public class LevelTask
{
    public string Key;
    public int Target;
    public int Count;

    public bool Done => Count >= Target;
}
