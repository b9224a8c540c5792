/*
 * Progress with an icon, where a settable Time counts towards MaxTime.
 */
using UnityEngine;

public interface IObjectProgress
{
    Sprite Icon { get; }
    float Time { get; set; }
    float MaxTime { get; }
}
