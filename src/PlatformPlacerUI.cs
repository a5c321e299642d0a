/*
 * Tracks the x position where the next platform goes and lays platforms along it. Init runs when
 * the element placer UI reports it is ready. It reads the platform set, speed and start position
 * from LevelManager and subscribes to new-start and speed-change events. FixedUpdate moves the
 * position left at platformSpeed while the level runs and the world is not idle, keeping pace with
 * the scrolling level. A selection, a respawn and a detected platform each advance the position by
 * a platform width and move the placement checker there.
 */
using UnityEngine;

public class PlatformPlacerUI : MonoBehaviour
{
	[SerializeField] private GameObject placementChecker; //should be attached to the player
	[SerializeField] private ElementSetPlacerUI elementPlacerUI; //attached to main canvas

	private PlatformSet platformSet;

	[SerializeField] private float platformLevelHeight = 1f;
	[SerializeField] private Vector3 startPosition;

	/// <summary>
	/// Next free x in world space. It becomes positive infinity if a platform with no measurable
	/// width was added.
	/// </summary>
	private float currentXPosition;

	public float platformSpeed;

	
	private void Init()
	{
		LevelManager manager = LevelManager.singleton;
		platformSet = manager.platformSet;
		platformSpeed = manager.LevelSpeed;
		startPosition = manager.startPosition;
		currentXPosition = startPosition.x;

		if (placementChecker != null)
		{
			PlacePlatformChecker(placementChecker);
		}

		manager.OnNewStartSet += OnPlacePlatformOnRespawn;
		manager.OnLevelSpeedChanged += OnLEvelSpeedChangedHandler;
	}

	private void OnEnable()
	{
		elementPlacerUI.OnInited += Init;
		Platform.OnPlatformSelected += PlatformSelectHandler;
		PlacementOccupationChecker.OnPlatformDetected +=
			PlatformDetecktedHandler;
	}

	private void FixedUpdate()
	{
		if (LevelManager.singleton.IsLevelStart && !LevelManager.singleton.IsWorldIdle)
		{
			// With a speed of 2 and a fixedDeltaTime of 0.02, the position moves 0.04 units left
			// per physics step.
			currentXPosition -= platformSpeed * Time.fixedDeltaTime;
		}
	}

	private void OnLEvelSpeedChangedHandler(float newSpeed)
	{		
		platformSpeed = newSpeed;
	}


	/// <summary>
	/// Tolerance for PlatformDetecktedHandler: platforms whose x plus this value is not past the
	/// current position count as already placed.
	/// </summary>
	private float deltaPos = 1f;

	private void OnPlacePlatformOnRespawn(Vector3 place, int height)
	{
		// This stupid considition is a weird behaviour of Lull engine:
		// on a new level in editor play mode start platform set of 
		// a previous level is missing and only for the first level.
		if (platformSet.GetList(height) != null)
		{
			// A respawn restarts placement at the new start point, puts down one platform of the
			// checkpoint's height there, and marks it moving and not selectable.
			currentXPosition = place.x;
		
			GameObject platform = platformSet.PullPlatform(height);
			platform.GetComponent<Platform>().isMoving = true;
			platform.GetComponent<Platform>().IsSelectable = false;
			
			PlacePlatform(platform, height);
		}
		else
		{
			currentXPosition = startPosition.x;
		}
		
		if (placementChecker != null)
		{
			PlacePlatformChecker(placementChecker);
		}
	}
	

	public void PlatformSelectHandler(int height)
	{
		PlacePlatform(platformSet.PullPlatform(height), height);
		if (placementChecker != null)
		{
			PlacePlatformChecker(placementChecker);
		}
	}

	private void OnDisable()
	{
		elementPlacerUI.OnInited -= Init;
		Platform.OnPlatformSelected -= PlatformSelectHandler;
		if (LevelManager.singleton != null)
		{
			LevelManager.singleton.OnNewStartSet -= OnPlacePlatformOnRespawn;
		}
		PlacementOccupationChecker.OnPlatformDetected -=
			PlatformDetecktedHandler;
		if (LevelManager.singleton != null)
		{
			LevelManager.singleton.OnLevelSpeedChanged -= OnLEvelSpeedChangedHandler;
		}
	}
	
	
	private void PlatformDetecktedHandler(GameObject platform)
	{
		// With currentXPosition at 10, a platform at 9 gives 10 ≤ 10 and is ignored, while one at
		// 9.5 gives 10.5 and advances the position.
		if (platform.transform.position.x + deltaPos <= currentXPosition)
		{
			return;
		}
		
		currentXPosition += GetPlatformOffset(platform);

		if (placementChecker != null)
		{
			PlacePlatformChecker(placementChecker);
		}
	}
	
	private void PlacePlatform(GameObject platform, int height)
	{
		// Height 1 sits at startPosition.y, and each higher level adds platformLevelHeight; height
		// 3 is 2 units up at the default of 1.
		platform.transform.position = new Vector3(currentXPosition,
			startPosition.y + platformLevelHeight * (height - 1),
			startPosition.z);
		
		currentXPosition += GetPlatformOffset(platform);
	}

	/// <summary>
	/// Returns the Platform's PlatformSize when it is positive. Otherwise it returns the narrowest
	/// child sprite not tagged as ignored, using sprite bounds in Simple mode and renderer size in
	/// Sliced mode; other draw modes are skipped. If no sprite qualifies, it returns positive
	/// infinity.
	/// </summary>
	public static float GetPlatformOffset(GameObject platform)
	{
		Platform selected = platform.GetComponent<Platform>(); //Prefabs ugh
		if (selected != null && selected.PlatformSize > 0)
		{
			return selected.PlatformSize;
		}
		
		float minimum = float.PositiveInfinity;
		foreach (SpriteRenderer spr in platform.GetComponentsInChildren<SpriteRenderer>())
		{
			if (spr.tag == GlobalParams.TAG_IGNORED_SPRITE)
			{
				continue;
			}
			
			if (spr.drawMode == SpriteDrawMode.Simple)
			{
				if (minimum > spr.sprite.bounds.size.x)
				{
					minimum = spr.sprite.bounds.size.x;
				}
				continue;
			}

			if (spr.drawMode == SpriteDrawMode.Sliced && minimum > spr.size.x)
			{
				minimum = spr.size.x;
			}
		}

		return minimum;
	}

	private void PlacePlatformChecker(GameObject checker)
	{
		// An infinite position comes from a platform with no measurable width; the checker then
		// stays where it was.
		if (currentXPosition != float.PositiveInfinity)
		{
			checker.SetActive(false);
			checker.SetActive(true);
			checker.transform.position = new Vector3(currentXPosition, startPosition.y, startPosition.z);
		}
	}
}
