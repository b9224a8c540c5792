/// <summary>
/// Pairs a target object with the action to perform on it.
/// </summary>
public class Flag
{
    public Flag(BaseInObject @object, BaseObjectAction action)
    {
        Object = @object;
        Action = action;
    }

    public BaseInObject Object;
    public BaseObjectAction Action;
}
