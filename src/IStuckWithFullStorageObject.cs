/// <summary>
/// A settable flag marking an object that is stuck because storage is full.
/// </summary>
public interface IStuckWithFullStorageObject
{
    bool StuckWithFullStorage { get; set; }
}
