using System;
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
	//singleton pattern 
	private static RespawnManager _singleton;

	private RespawnPoint lastRespawnPoint;
	[SerializeField] private RespawnPoint startPoint;
	
	private GameObject playerGO;
	Vector3 startPosition;
	
	private GameObject followerGO;
	Vector3 followerStartPosition;

	private LevelManager levelManager;

	private float playerDelta;

	public bool IsStartPoint
	{
		get
		{
			return lastRespawnPoint == startPoint;
		}
	}

	public Action<RespawnPoint> OnRespawnPointReached;

	void Awake()
	{
		// The first instance wins. Later instances remove only this component, not their
		// GameObject.
		if (_singleton == null)
		{
			_singleton = this;
		}
		else
		{
			Destroy(this);
			return;
		}
	}

	void Start ()
	{
		levelManager = LevelManager.singleton;
		// The follower is found by the exact name "Tornado!", so renaming that object breaks
		// Start.
		followerGO = GameObject.Find("Tornado!");
		followerStartPosition = followerGO.transform.position;
		playerGO = levelManager.PlayerGO;
		playerGO.transform.position = startPoint.transform.position;
		startPosition = playerGO.transform.position;
		
		levelManager.OnPlayerRespawn += OnRespawnRequired;
	}

	private void OnRespawnRequired()
	{
		// The world is offset first, then the new start is set, then the player and follower are
		// moved back.
		LevelManager.singleton.SetOffset(GetWorldXDelta());
		
		if (lastRespawnPoint != null)
		{
			LevelManager.singleton.SetNewStart(
				lastRespawnPoint.transform.position - lastRespawnPoint.platformDeltaPos, lastRespawnPoint.height);
		}
		
		// The player is raised 1.3 units per checkpoint height level, so height 2 gives +2.6; with
		// no checkpoint reached yet, it goes back to the start position.
		playerGO.transform.position =
			startPosition + new Vector3(0f, Mathf.Abs(lastRespawnPoint != null ? lastRespawnPoint.height : 0) * 1.3f, 0f);

		followerGO.transform.position = followerStartPosition;
	}

	private void OnDisable()
	{
		// A duplicate that removed itself in Awake never subscribed and leaves the singleton alone.
		if (levelManager != null)
			levelManager.OnPlayerRespawn -= OnRespawnRequired;
		if (_singleton == this)
			_singleton = null;
	}

	public bool IsRespawnActivated()
	{
		if (lastRespawnPoint == null)
		{
			return false;
		}

		return true;
	}

	public void RespawnReached(RespawnPoint rPoint)
	{
		lastRespawnPoint = rPoint;
		// Records how far the player had run from the start when the checkpoint was reached.
		playerDelta = playerGO.transform.position.x - startPosition.x;

		if (OnRespawnPointReached != null)
		{
			OnRespawnPointReached(rPoint);
		}
	}
	
	/// <summary>
	/// Calculate a delta, which gives difference between player and his respawn position.
	/// </summary>
	/// <returns> When there is no active checkpoint, returns 0. </returns>
	private float GetWorldXDelta()
	{
		if (lastRespawnPoint == null)
		{
			return 0f;
		}

		// The distance the checkpoint scrolled since it was met, minus playerDelta. Met at x 50,
		// now at 20, with playerDelta 5, this gives 25.
		return lastRespawnPoint.metPosition.x - lastRespawnPoint.transform.position.x - playerDelta;
	}
	
}
