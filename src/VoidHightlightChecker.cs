/*
 * Relays every pointer click on this object to OnClickVoid subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class VoidHightlightChecker : MonoBehaviour, IPointerClickHandler
{
    public event Action OnClickVoid = () => { };

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickVoid();
    }
}
