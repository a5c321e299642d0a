/*
 * Sizes a box trigger from one platform's width and reports what enters it through static events.
 * Start makes the box the width of platformExemplair by 1 high and moves its x to half that width.
 * It then shrinks the box to 80% by 50% for a player checker, or to 66% by 50% for a platforms
 * checker; a width of 3 gives 2.4 by 0.5 or 1.98 by 0.5. A player checker reports only the player.
 * The others report deadly objects and finish, and platforms too when they are platforms checkers.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PlacementOccupationChecker : MonoBehaviour {

	[SerializeField] private int height;
	[SerializeField] private bool isPlayerChecker;
	[SerializeField] private bool isPlatformsChecker;

	private BoxCollider2D thisCollider;
	[SerializeField] private GameObject platformExemplair;

	private Vector2 playerCoef = new Vector2(0.8f, 0.5f);
	private Vector2 platfCheckerCoef = new Vector2(0.66f, 0.5f);

	/// <summary>
	/// Static, so one subscription receives events from every checker in the scene; the argument is
	/// this checker's height.
	/// </summary>
	public static Action<int> OnObstacleInPlacementZoneDetected;
	public static Action OnFinishDetected;
	public static Action OnPlatformDetected_Early;

	public static Action<GameObject> OnPlatformDetected;

	public int Height {
		get { return height; }
	}

	public bool IsPlatformsChecker {
		get { return isPlatformsChecker; }
	}

	void Start()
	{
		thisCollider = GetComponent<BoxCollider2D>();
		thisCollider.size =
			new Vector3(PlatformPlacerUI.GetPlatformOffset(platformExemplair), 1f);
			
		transform.position =
			new Vector3(thisCollider.size.x / 2, transform.position.y, transform.position.z);

		if (isPlayerChecker)
		{
			thisCollider.size = new Vector2(thisCollider.size.x*playerCoef.x, thisCollider.size.y*playerCoef.y);
			return;
		}

		if (isPlatformsChecker)
		{
			thisCollider.size = new Vector2(thisCollider.size.x*platfCheckerCoef.x, thisCollider.size.y*platfCheckerCoef.y);
		}
	}

	/// <summary>
	/// The branches return in order, so one entering collider raises at most one kind of event. A
	/// player checker ignores everything but the player, and a deadly object is reported before
	/// finish or platform checks.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (isPlayerChecker)
		{
			if (other.tag == GlobalParams.TAG_PLAYER)
			{
				if (OnObstacleInPlacementZoneDetected != null)
				{
					OnObstacleInPlacementZoneDetected(height);
				}
			}
			return;
		}

		if (other.tag == GlobalParams.TAG_DEADLY)
		{
			LullDebug.Debug("Obstacle detected: " + other.name + " height: "
				+ height.ToString());
			if (OnObstacleInPlacementZoneDetected != null)
			{
				OnObstacleInPlacementZoneDetected(height);
			}
			return;
		}
		
		if (other.tag == GlobalParams.TAG_FINISH)
		{
			if (OnFinishDetected != null)
			{
				OnFinishDetected();
			}
			return;
		}


		if (isPlatformsChecker)
		{
			if (other.tag == GlobalParams.TAG_PLATFORMS)
			{
				LullDebug.Debug("Platform detected!");
				if (OnPlatformDetected_Early != null)
				{
					OnPlatformDetected_Early();
				}
				if (OnPlatformDetected != null)
				{
					OnPlatformDetected(other.gameObject);
				}
			}
		}
	}
}
