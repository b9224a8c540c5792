/// <summary>
/// A global singleton component holding one public switch, WorkerSpeedIsOn.
/// </summary>
public class CheatManager : GlobalSingletonBehaviour<CheatManager>
{
    public bool WorkerSpeedIsOn;
}
