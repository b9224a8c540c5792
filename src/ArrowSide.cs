/// <summary>
/// The side of a target where a tutorial arrow stands, pointing at it.
/// </summary>
public enum ArrowSide
{
    Bot,
    Left,
    LeftBot,
    LeftTop,
    Right,
    RightBot,
    RightTop,
    Top
}
