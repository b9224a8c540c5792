/*
 * Shows one award's text and icon in a window; enabling it marks the game as showing a finish
 * panel, and Ok closes the window by name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using RENDATIA;

public class PanelGameAward : MonoBehaviour 
{
    [SerializeField]
    TextMeshProUGUI desc;
    
	[SerializeField]
	Image icon;

	void OnEnable()
	{
		LocalSingletonBehaviour<GameManager>.I.IsFinishPanel = true;
	}

	public void Init(string desc, Sprite icon)
	{
		this.desc.text = desc;
		this.icon.sprite = icon;
	}

	public void Ok()
	{
		LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelGameAward", false, false);
	}

	/// <summary>
	/// Waits for the panel to appear and then to disappear, so a caller can yield until it is
	/// dismissed.
	/// </summary>
	public IEnumerator IEActive()
	{
		while(!gameObject.activeSelf)
			yield return null;

		while(gameObject.activeSelf)
			yield return null;
	}
}
