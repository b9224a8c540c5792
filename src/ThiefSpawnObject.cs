/*
 * A scene object with no behaviour: its use coroutine ends after one frame, and pointer clicks,
 * enters and exits are ignored.
 */
using System.Collections;

using UnityEngine.EventSystems;

public class ThiefSpawnObject : BaseInObject
{
	protected override IEnumerator Use(BaseWorker worker, BaseObjectAction action)
	{
		yield return null;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
	}

}
