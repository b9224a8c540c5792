/*
 * A tutorial step driven by the thief spawner. After launch it waits for a thief to appear, then
 * blocks all objects and UI, shows a hint and keeps an arrow on the thief every frame. It stops
 * when the thief starts returning or is gone.
 */
using System.Collections;

using UnityEngine;

public class Tutorial43 : BaseTutorial
{
	public override void Launch()
	{
		base.Launch();
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned += OnThiefSpawned;
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning += OnThiefReturning;
	}

	private void OnThiefSpawned(Thief thief)
	{
		// Unsubscribing here means only the first spawned thief starts the hint and the arrow.
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned -= OnThiefSpawned;
		LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();
		LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllUI();
		ShowHint(false, LocalizationManager.GetLocalizedString("hint_43_1"), new Vector2(0.5f, 0.27f), new Vector2(0.5f, 0.27f));
		StartCoroutine(this.ThiefFollow(thief));
	}

	private void OnThiefReturning(Thief thief)
	{
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning -= OnThiefReturning;
		StopTutorial();
	}

	private IEnumerator ThiefFollow(Thief thief)
	{
		GameObject arrow = null;
		// The loop ends once the thief or its game object reads null. Each frame the previous
		// arrow is hidden and a new one is placed at the thief's current position.
		while (thief != null && thief.gameObject != null)
		{
			if (arrow != null)
			{
				HideArrow(arrow);
			}

			arrow = MoveArrow(thief.transform.position, ArrowSide.LeftBot, arrowOffsetX: 35F);
			yield return null;
		}

		StopTutorial();
	}

	protected override void RemoveAllCallbacks()
	{
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefSpawned -= OnThiefSpawned;
		LocalSingletonBehaviour<ThiefSpawner>.I.OnThiefReturning -= OnThiefReturning;
	}
}
