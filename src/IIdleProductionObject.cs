/// <summary>
/// A producing object that exposes its idle progress and whether the actions panel lists it.
/// </summary>
public interface IIdleProductionObject
{
    bool ShowInPanelActions { get; }
    ObjectIdleProgress IdleProgress { get; }
}
