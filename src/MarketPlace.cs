/*
 * A market building whose use coroutine only waits one frame, then ends.
 */
using System.Collections;

public class MarketPlace : BaseInObject
{
    protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
    {
        yield return null;
    }
}
