/// <summary>
/// Kinds of slot prize whose counts UserData keeps per type; Hammer is the only kind.
/// </summary>
public enum SlotPrizeType
{
    Hammer
}
