/*
 * Moves a worker along a node path to a target object, works there, then walks back to its home
 * building to unload what it carries. MoveToObject runs ReachCoroutine with OnWorkReach as its
 * callback. That leads to WorkingCoroutine, which waits on Target.UseObject, frees the work point
 * and calls MoveToHome. MoveToHome's ReachCoroutine ends in OnHomeReach and WalkCloseToHome, which
 * hands the backpack to GameManager and sets Stage to Free. Every Stage assignment updates
 * Animator bools, raises OnStageChanged and notifies GameManager. Resources arrive through
 * FillBackpack, and the animation event handlers play sounds and effects on the object being
 * worked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseWorker : MonoBehaviour
{
	// Public
	public enum Stages
	{
		Ready, // Готов выбрать задание
		Free, // Собирает ресы
		InWay, // Идет к объекту
		Working, // Взаимодействует с объектом
		FreeReady, // Готов к уборке ресов
		Returning, // Возвращается
	}

	/// <summary>
	/// Starts as an empty lambda so the Stage setter can invoke it without a null check; handlers
	/// receive this worker after each Stage assignment.
	/// </summary>
	public event Action<BaseWorker> OnStageChanged = (a) => { };
	[HideInInspector] public BaseInObject Target;
	/// <summary>
	/// Set by ReachCoroutine to the first path node at the start of a walk and then to each node
	/// reached.
	/// </summary>
	[HideInInspector] public Node Node;
	[HideInInspector] public BuildingObjectController HomeObjectController;
	/// <summary>
	/// Start node for the path home, with CachedObject.Node used when this is null.
	/// </summary>
	[HideInInspector] public Node LastPassedNode;

	// Private
	[SerializeField] private BaseWorker.Stages stage;
	/// <summary>
	/// Base units per second; the Speed property applies bonus and cheat multipliers.
	/// </summary>
	[SerializeField] private float speed = 5f;
	[SerializeField] private GameObject triggerPointEffect;
	[SerializeField] private GameObject shadow;
	[SerializeField] private GameObject resourceIconPrefab;
	[SerializeField] private Vector3 offsetResourceIcon;

	/// <summary>
	/// Arrival distance for the final straight approach to a work point or the home point.
	/// </summary>
	private const float ERROR_CLOSE_WALK = 1.0f;
	/// <summary>
	/// Arrival distance for path nodes; it is much larger than the final-approach one, so the
	/// worker turns toward the next node well before touching the current one.
	/// </summary>
	private const float ERROR_WALK = 10f;
	private const float DURATION_WAIT = 0f;
	private Animator animator;
	/// <summary>
	/// Position on the previous moving frame, used by Update for facing and by ShowWorkerAfterWork
	/// as the spot to restore.
	/// </summary>
	private Vector3 lastPosition;
	private Vector2 dir;
	private float dirX;
	private float dirY;
	private readonly Vector3 leftScale = new Vector3(-1f, 1f, 1f);
	private readonly Vector3 rightScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Far-off position where the worker is parked while an action with WorkersVisible false is in
	/// progress.
	/// </summary>
	private readonly Vector3 hiddenPosition = new Vector3(9999f, 9999f, 1f);
	private Image resourceIcon;
	private List<Node> path;
	/// <summary>
	/// Point claimed at the target for the current job; it is freed after work or on cancel and
	/// then cleared.
	/// </summary>
	private GameObject currentWorkPoint;
	private Action onReachTeleport;
	/// <summary>
	/// Object most recently worked on, set when work begins; animation events use it, and
	/// WalkCloseToHome reports it to OverseerController.
	/// </summary>
	private BaseInObject cachedObject;
	private List<Resource> backpack;
	/// <summary>
	/// Passed through to GameManager.AddResources when the backpack is unloaded.
	/// </summary>
	private bool overdrawBackpack;
	/// <summary>
	/// Invoked with the backpack after it has been handed to GameManager, then cleared.
	/// </summary>
	private Action<List<Resource>> onUnloadResources;

	// Properties
	protected virtual Image ResourceIcon
	{
		// Instantiates the icon under GameManager's UI canvas at first use, hidden until
		// FillBackpack activates it. After WalkCloseToHome destroys it, Unity's overloaded null
		// check makes the field read as null, so the next access builds a fresh one.
		get
		{
			if (resourceIcon == null)
			{
				resourceIcon = Instantiate(resourceIconPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform).GetComponent<Image>();
				resourceIcon.transform.position = transform.position + offsetResourceIcon;
				resourceIcon.gameObject.SetActive(false);
			}

			return resourceIcon;
		}
	}

	public float Speed
	{
		// The speed bonus doubles the speed and takes precedence over the cheat; otherwise the
		// cheat triples it. With speed 5 the result is 10 with the bonus (even if the cheat is
		// also on), 15 with only the cheat, and 5 otherwise.
		get
		{
			if (LocalSingletonBehaviour<GameManager>.I.SpeedBonusActive)
			{
				return this.speed * 2f;
			}

			return this.speed * ((GlobalSingletonBehaviour<CheatManager>.I.WorkerSpeedIsOn) ? 3f : 1f);
		}
	}

	public bool IsBusy
	{
		// Moving or working counts as busy, except returning with an empty or null backpack, so an
		// empty-handed worker on its way home can be given a new job.
		get
		{
			var busyStage = Stage == BaseWorker.Stages.InWay
							|| Stage == BaseWorker.Stages.Returning
							|| Stage == BaseWorker.Stages.Working;

			var freeForWork = Stage == BaseWorker.Stages.Returning && BackpackIsEmpty;

			return busyStage && !freeForWork;
		}
	}

	public virtual Stages Stage
	{
		get
		{
			return this.stage;
		}

		// Every animator write is guarded by HasBool. Moving stages turn Run on and clear the four
		// work bools. Working turns Run off and turns on only the bool matching
		// Action.ActionStage; Attack clears all four, and a null Action leaves the work bools
		// untouched. Any other stage clears everything.
		set
		{
			if (value == BaseWorker.Stages.InWay
				|| value == BaseWorker.Stages.Returning)
			{
				if (Animator.HasBool("Run"))
				{
					Animator.SetBool("Run", true);
				}

				if (Animator.HasBool("Dig"))
				{
					Animator.SetBool("Dig", false);
				}

				if (Animator.HasBool("Cut"))
				{
					Animator.SetBool("Cut", false);
				}

				if (Animator.HasBool("Mine"))
				{
					Animator.SetBool("Mine", false);
				}

				if (Animator.HasBool("Build"))
				{
					Animator.SetBool("Build", false);
				}
			}
			else if (value == BaseWorker.Stages.Working)
			{
				if (Animator.HasBool("Run"))
				{
					Animator.SetBool("Run", false);
				}

				if (Action != null)
				{
					if (Action.ActionStage == BaseWorker.ActionStages.Build)
					{
						if (Animator.HasBool("Dig"))
						{
							Animator.SetBool("Dig", false);
						}

						if (Animator.HasBool("Cut"))
						{
							Animator.SetBool("Cut", false);
						}

						if (Animator.HasBool("Mine"))
						{
							Animator.SetBool("Mine", false);
						}

						if (Animator.HasBool("Build"))
						{
							Animator.SetBool("Build", true);
						}
					}
					else if (Action.ActionStage == BaseWorker.ActionStages.Mine)
					{
						if (Animator.HasBool("Dig"))
						{
							Animator.SetBool("Dig", false);
						}

						if (Animator.HasBool("Cut"))
						{
							Animator.SetBool("Cut", false);
						}

						if (Animator.HasBool("Mine"))
						{
							Animator.SetBool("Mine", true);
						}

						if (Animator.HasBool("Build"))
						{
							Animator.SetBool("Build", false);
						}
					}
					else if (Action.ActionStage == BaseWorker.ActionStages.Cut)
					{
						if (Animator.HasBool("Dig"))
						{
							Animator.SetBool("Dig", false);
						}

						if (Animator.HasBool("Cut"))
						{
							Animator.SetBool("Cut", true);
						}

						if (Animator.HasBool("Mine"))
						{
							Animator.SetBool("Mine", false);
						}

						if (Animator.HasBool("Build"))
						{
							Animator.SetBool("Build", false);
						}
					}
					else if (Action.ActionStage == BaseWorker.ActionStages.Dig)
					{
						if (Animator.HasBool("Dig"))
						{
							Animator.SetBool("Dig", true);
						}

						if (Animator.HasBool("Cut"))
						{
							Animator.SetBool("Cut", false);
						}

						if (Animator.HasBool("Mine"))
						{
							Animator.SetBool("Mine", false);
						}

						if (Animator.HasBool("Build"))
						{
							Animator.SetBool("Build", false);
						}
					}
					else if (Action.ActionStage == BaseWorker.ActionStages.Attack)
					{
						if (Animator.HasBool("Dig"))
						{
							Animator.SetBool("Dig", false);
						}

						if (Animator.HasBool("Cut"))
						{
							Animator.SetBool("Cut", false);
						}

						if (Animator.HasBool("Mine"))
						{
							Animator.SetBool("Mine", false);
						}

						if (Animator.HasBool("Build"))
						{
							Animator.SetBool("Build", false);
						}
					}
				}
			}
			else
			{
				if (Animator.HasBool("Run"))
				{
					Animator.SetBool("Run", false);
				}

				if (Animator.HasBool("Dig"))
				{
					Animator.SetBool("Dig", false);
				}

				if (Animator.HasBool("Cut"))
				{
					Animator.SetBool("Cut", false);
				}

				if (Animator.HasBool("Mine"))
				{
					Animator.SetBool("Mine", false);
				}

				if (Animator.HasBool("Build"))
				{
					Animator.SetBool("Build", false);
				}
			}

			// The value is stored only after the animator is updated, so OnStageChanged handlers
			// and GameManager see the new stage.
			this.stage = value;
			this.OnStageChanged(this);
			LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
		}
	}

	public Animator Animator
	{
		get
		{
			if (this.animator == null)
			{
				this.animator = GetComponent<Animator>();
			}

			return this.animator;
		}
	}

	public BaseInObject CachedObject
	{
		get
		{
			return this.cachedObject;
		}
	}

	public List<Resource> Backpack
	{
		get
		{
			return this.backpack;
		}
	}

	public bool OverdrawBackpack
	{
		get
		{
			return this.overdrawBackpack;
		}
	}

	public bool BackpackIsEmpty
	{
		get
		{
			// A null backpack counts as empty through the ?? fallback.
			return Backpack?.Count.Equals(0) ?? true;
		}
	}

	/// <summary>
	/// Set by MoveToObject and kept after the work ends, because animation event handlers and
	/// IECancelWork still read it.
	/// </summary>
	public BaseObjectAction Action { get; private set; }

	private void Start()
	{
		this.lastPosition = transform.position;
	}

	/// <summary>
	/// Faces the worker from this frame's displacement. The normalized direction is quantized to
	/// -1, 0 or 1 with a 0.25 threshold. For example, a move of (3, -1) normalizes to about (0.95,
	/// -0.32), giving SpeedX 1 and SpeedY -1. A zero or leftward x picks leftScale.
	/// </summary>
	private void Update()
	{
		if (Stage == BaseWorker.Stages.InWay
			|| Stage == BaseWorker.Stages.Returning)
		{
			this.dir.x = transform.position.x - this.lastPosition.x;
			this.dir.y = transform.position.y - this.lastPosition.y;
			this.dir.Normalize();

			this.dirX = 0;
			this.dirY = 0;

			if (this.dir.x > 0.25)
			{
				this.dirX = 1f;
			}

			if (this.dir.x < -0.25)
			{
				this.dirX = -1f;
			}

			if (this.dir.y > 0.25)
			{
				this.dirY = 1f;
			}

			if (this.dir.y < -0.25)
			{
				this.dirY = -1f;
			}

			transform.localScale = this.dir.x > 0f ? this.rightScale : this.leftScale;
			Animator.SetFloat("SpeedX", this.dirX);
			Animator.SetFloat("SpeedY", this.dirY);
			this.lastPosition = transform.position;
		}
	}

	private void LateUpdate()
	{
		if (Stage == BaseWorker.Stages.InWay
			|| Stage == BaseWorker.Stages.Returning)
		{
			// Reading ResourceIcon here creates the hidden icon if none exists; the icon follows
			// the worker only while moving.
			if (ResourceIcon)
			{
				ResourceIcon.transform.position = transform.position + this.offsetResourceIcon;
			}
		}
	}

	public void MoveToObject(BaseInObject target, BaseObjectAction action, List<Node> path)
	{
		// Stops any walk, work or cancel coroutine, so only one movement sequence runs at a time.
		StopAllCoroutines();

		this.path = path;
		this.Target = target;
		// The InWay branch of the setter doesn't read Action; by the time Working is set, Action
		// has been assigned.
		this.Stage = BaseWorker.Stages.InWay;
		this.Action = action;

		LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this.Target);

		this.Target.RegisterUse(this.Action);
		this.Target.SetCheckmarkActivity(true);
		// The path needs at least one node, because ReachCoroutine reads path[0] unconditionally.
		StartCoroutine(ReachCoroutine(OnWorkReach, path));
	}

	public void MoveToHome(List<Node> path)
	{
		// Stops any running work coroutine, including a pending UseObject wait, before heading
		// home.
		StopAllCoroutines();

		this.path = path;
		this.Target = HomeObjectController.BaseBuildingObject;
		Stage = BaseWorker.Stages.Returning;

		StartCoroutine(ReachCoroutine(OnHomeReach, path));
	}

	public void FillBackpack(List<Resource> backpack, bool overdraw = false, Action<List<Resource>> onUnloadResources = null)
	{
		this.backpack = backpack;

		// The sprite comes from the first resource's type only. With an empty list, the icon and
		// the stored callback are left as they were, while the backpack and overdraw flag are
		// still replaced.
		if (backpack.Count > 0)
		{
			ResourceIcon.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(backpack[0].Type.ToString());
			ResourceIcon.gameObject.SetActive(true);
			this.onUnloadResources = onUnloadResources;
		}

		this.overdrawBackpack = overdraw;
	}

	private void OnHomeReach()
	{
		// Restores the home target if Target was cleared during the walk.
		if (Target == null)
		{
			Target = HomeObjectController.BaseBuildingObject;
		}

		StartCoroutine(WalkCloseToHome());
	}


	private IEnumerator WalkCloseToHome()
	{
		// Walks straight to the home building's first work point until within ERROR_CLOSE_WALK,
		// because ReachCoroutine stops up to ERROR_WALK short of the last node.
		while (Vector2.Distance(transform.position, HomeObjectController.BaseBuildingObject.GetFirstWorkPoint().transform.position) > ERROR_CLOSE_WALK)
		{
			transform.position = Vector2.MoveTowards(transform.position, HomeObjectController.BaseBuildingObject.GetFirstWorkPoint().transform.position, Speed * Time.deltaTime);

			yield return null;
		}

		// A null backpack skips unloading entirely, but the worker still becomes Free and reports
		// arrival.
		if (this.backpack != null)
		{
			foreach (var resource in this.backpack)
			{
				// The resource bonus adds one to each stack before unloading, so a stack of 3
				// becomes 4.
				if (LocalSingletonBehaviour<GameManager>.I.ResourceBonusActive)
				{
					resource.Count++;
				}
			}

			if (this.backpack.Count > 0)
			{
				GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("item_collected");
			}

			LocalSingletonBehaviour<GameManager>.I.AddResources(this.backpack, this.overdrawBackpack, this);

			if (this.onUnloadResources != null)
			{
				this.onUnloadResources(this.backpack);
			}

			this.backpack = null;
			this.overdrawBackpack = false;
			this.onUnloadResources = null;

			// Destroying the icon here is what lets the ResourceIcon getter create a new one for
			// the next load.
			if (resourceIcon != null)
			{
				Destroy(resourceIcon.gameObject);
			}
		}

		Stage = BaseWorker.Stages.Free;
		LocalSingletonBehaviour<OverseerController>.I.OnArriveHome(this.cachedObject);
	}

	private void OnWorkReach()
	{
		// Asks the target for a free work point, passing the worker's position; the point stays
		// claimed until FreePoint is called.
		this.currentWorkPoint = Target.GetFirstFreePoint(transform.position, true);

		StartCoroutine(WorkingCoroutine());
	}

	/// <summary>
	/// Runs the final approach to the work point, then faces the target, quantizing the direction
	/// the same way as Update. The work itself lasts as long as the enumerator returned by
	/// Target.UseObject.
	/// </summary>
	private IEnumerator WorkingCoroutine()
	{
		while (Vector2.Distance(transform.position, this.currentWorkPoint.transform.position) > ERROR_CLOSE_WALK)
		{
			transform.position = Vector2.MoveTowards(transform.position, this.currentWorkPoint.transform.position, Speed * Time.deltaTime);

			yield return null;
		}

		Stage = BaseWorker.Stages.Working;
		this.dir.x = Target.Position.x - transform.position.x;
		this.dir.y = Target.Position.y - transform.position.y;
		this.dir.Normalize();

		this.dirX = 0;
		this.dirY = 0;

		if (this.dir.x > 0.25)
		{
			this.dirX = 1f;
		}

		if (this.dir.x < -0.25)
		{
			this.dirX = -1f;
		}

		if (this.dir.y > 0.25)
		{
			this.dirY = 1f;
		}

		if (this.dir.y < -0.25)
		{
			this.dirY = -1f;
		}

		transform.localScale = this.dir.x > 0f ? this.rightScale : this.leftScale;
		Animator.SetFloat("SpeedX", this.dirX);
		Animator.SetFloat("SpeedY", this.dirY);
		this.Target.SetCheckmarkActivity(false);
		this.cachedObject = Target;

		if (this.Action.ActionStage == BaseWorker.ActionStages.Dig)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_dig");
		}

		// lastPosition still holds the spot near the work point from the last moving frame, so
		// ShowWorkerAfterWork puts the worker back there.
		if (!this.Action.WorkersVisible)
		{
			HideWorkerWhileWork();
		}

		yield return Target.UseObject(this, this.Action);

		if (!this.Action.WorkersVisible)
		{
			ShowWorkerAfterWork();
		}

		LocalSingletonBehaviour<OverseerController>.I.RemoveMeFromOrder(Target);
		Target.FreePoint(this.currentWorkPoint);
		this.currentWorkPoint = null;

		// A worker carrying resources skips FreeReady and goes straight from Working to Returning.
		if (this.Backpack == null
			|| this.Backpack.Count.Equals(0))
		{
			Stage = BaseWorker.Stages.FreeReady;
			yield return new WaitForSeconds(DURATION_WAIT);
		}

		// The path home starts from the last node reached, or from the worked object's node when
		// no node was recorded.
		var path = LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(this.LastPassedNode != null ? LastPassedNode : CachedObject.Node, HomeObjectController.BaseBuildingObject.Node);
		MoveToHome(path);
	}

	public void CancelWork()
	{
		// Stopping coroutines also abandons a pending UseObject wait; Action must already be set,
		// because IECancelWork reads it.
		StopAllCoroutines();
		StartCoroutine(IECancelWork());
	}

	private IEnumerator IECancelWork()
	{
		if (!this.Action.WorkersVisible)
		{
			ShowWorkerAfterWork();
		}

		// The work point is freed only if one was claimed, which happens only after reaching the
		// target.
		if (Target != null)
		{
			LocalSingletonBehaviour<OverseerController>.I.RemoveMeFromOrder(Target);

			if (this.currentWorkPoint != null)
			{
				Target.FreePoint(this.currentWorkPoint);
			}
		}

		Stage = BaseWorker.Stages.FreeReady;
		yield return new WaitForSeconds(DURATION_WAIT);

		var path = LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(this.LastPassedNode != null ? LastPassedNode : CachedObject.Node, HomeObjectController.BaseBuildingObject.Node);
		MoveToHome(path);
	}

	private void HideWorkerWhileWork()
	{
		transform.position = this.hiddenPosition;
	}

	private void ShowWorkerAfterWork()
	{
		transform.position = this.lastPosition;
	}

	/// <summary>
	/// path[0] is taken as the current node, and LastPassedNode is preset to path[1]. Each frame,
	/// once within ERROR_WALK of the next node, that node is recorded and the walk advances. The
	/// loop ends on reaching the last node before moving that frame. With three nodes the worker
	/// heads to path[1], then path[2], then calls back. A single-node path calls back at once.
	/// </summary>
	private IEnumerator ReachCoroutine(Action callback, List<Node> path)
	{
		int step = 0;
		this.Node = path[step++];

		if (path.Count > step)
		{
			LastPassedNode = path[step];
		}

		while (step < path.Count)
		{
			if (Vector2.Distance(transform.position, path[step].Position) < ERROR_WALK)
			{
				LastPassedNode = path[step];
				this.Node = path[step];

				if (step + 1 >= path.Count)
				{
					break;
				}

				step++;
			}

			transform.position = Vector2.MoveTowards(transform.position, path[step].Position, Speed * Time.deltaTime);

			yield return null;
		}

		if (callback != null)
		{
			callback();
		}
	}

	#region Timeline Callbacks
	/// <summary>
	/// The effect plays only when the animation's stage matches the current action, so a cut event
	/// during a mining action produces none.
	/// </summary>
	private void OnBaseOneShotAnimationEvent(BaseWorker.ActionStages needStage)
	{
		if (!this.Action.WorkersVisible)
		{
			return;
		}

		if (this.cachedObject != null && this.triggerPointEffect != null
			&& this.Action.ActionStage == needStage)
		{
			this.cachedObject.PlayOneShotUseEffect(this.triggerPointEffect.transform.position, transform.position, true);
		}
	}

	/// <summary>
	/// The sound plays whenever the action is visible, even if the stage check in the shared
	/// handler then skips the effect.
	/// </summary>
	public void OnCutAnimationEvent()
	{
		if (this.Action != null && this.Action.WorkersVisible)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_cut");
			OnBaseOneShotAnimationEvent(BaseWorker.ActionStages.Cut);
		}
	}

	public void OnMineAnimationEvent()
	{
		if (this.Action != null && this.Action.WorkersVisible)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_mine");
			OnBaseOneShotAnimationEvent(BaseWorker.ActionStages.Mine);
		}
	}

	public void OnBuildAnimationEvent()
	{
		if (this.Action != null && this.Action.WorkersVisible)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_build");
			OnBaseOneShotAnimationEvent(BaseWorker.ActionStages.Build);
		}
	}

	/// <summary>
	/// Attack has no sound, only the shared effect.
	/// </summary>
	public void OnAttackAnimatonEvent()
	{
		if (this.Action != null && this.Action.WorkersVisible)
		{
			OnBaseOneShotAnimationEvent(BaseWorker.ActionStages.Attack);
		}
	}

	/// <summary>
	/// Waits 0.1 s before starting the dig effect; no other stage has a start effect.
	/// </summary>
	public IEnumerator OnStartBaseAnimationEvent()
	{
		yield return new WaitForSeconds(0.1f);

		if (this.cachedObject != null && this.Action.WorkersVisible)
		{
			switch (this.Action.ActionStage)
			{
				case BaseWorker.ActionStages.Dig:
					OnStartDigAnimationEvent();
					break;
			}
		}
	}

	public void OnEndBaseAnimationEvent(Vector3 position)
	{
		if (this.cachedObject != null && this.Action.WorkersVisible)
		{
			switch (this.Action.ActionStage)
			{
				case BaseWorker.ActionStages.Dig:
					OnEndDigAnimationEvent();
					break;
			}

			// The pickup effect plays only for actions that give resources.
			if (this.Action.GiveResources.Count > 0)
			{
				this.cachedObject.PlayPickupEffect(position);
			}
		}
	}

	public void OnStartDigAnimationEvent()
	{
		if (this.Action.ActionStage == BaseWorker.ActionStages.Dig
			&& this.Action.WorkersVisible)
		{
			this.cachedObject.PlayUseEffect(this.Action, this.triggerPointEffect.transform.position, transform.position);
		}
	}

	public void OnEndDigAnimationEvent()
	{
		if (this.Action.ActionStage == BaseWorker.ActionStages.Dig
			&& this.Action.WorkersVisible)
		{
			this.cachedObject.StopUseEffect();
		}
	}

	#endregion

	#region Type definitions

	/// <summary>
	/// Selects which animator bool the Working stage turns on; Attack turns none of them on.
	/// </summary>
	public enum ActionStages
	{
		Mine, // Руда
		Build, // Дерево
		Dig, // Раскопки
		Cut, // Трава
		Attack, // Атака
	}

	#endregion
}
