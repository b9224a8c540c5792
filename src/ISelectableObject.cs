/*
 * A map object that InteractObjectController selects, highlights on and off, and shows actions
 * for.
 */
using System.Collections.Generic;

public interface ISelectableObject
{
    List<BaseObjectAction> ObjectActions { get; }
    bool CanSelect { get; set; }
    void SetHighlight(bool value);
}
