/*
 * Lays out the front platform of each height in the shared PlatformSet as a vertical column and
 * blocks or unblocks those platforms. Init must be called once the set is filled. It subscribes to
 * the set's change and removal events and to the level's respawn event, then places everything and
 * raises OnInited. Static PlacementOccupationChecker events drive blocking: an obstacle blocks the
 * front platform at a height, a platform detection unblocks them all, and a finish hides the
 * platform camera. BlockRandomPlatform can hold one platform blocked, and UnblockPlatforms skips
 * that one until UnBlockRandomPlatform releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElementSetPlacerUI : MonoBehaviour {

	public Vector3 placementPosition = new Vector3(100, 100, -1);
	[SerializeField] private Vector3 elementSpaces = new Vector3(0, 20, 0);
	[SerializeField] float platformShowTimeDelay = 0.1f;
	private PlatformSet platformSet;
    private GameObject platformCameraGO;
    public bool isInited = false;
    /// <summary>
    /// Raised by BlockPlatform with the placer's own GameObject and the new blocked flag.
    /// </summary>
    public static Action<GameObject, bool> OnBlockGameObject;
    /// <summary>
    /// Kept apart from general unblocking, so a randomly blocked platform stays blocked until
    /// UnBlockRandomPlatform clears it.
    /// </summary>
    private GameObject randomlyBlockedPlatform;
    public Action OnInited;

    private void OnEnable() {
		PlacementOccupationChecker.OnObstacleInPlacementZoneDetected += OnBlockedHandler;
        PlacementOccupationChecker.OnFinishDetected += OnFinishDetectedHandler;
        PlacementOccupationChecker.OnPlatformDetected_Early += PlatformDetecktedHandler;
	}
	
	private void Awake() {
        platformCameraGO = GameObject.Find(GlobalParams.CAMERA_PLATFORM_NAME);
    }

    public void Init()
    {

        platformSet = LevelManager.singleton.platformSet;
        platformSet.OnPlatformRemoved += PlatformRemoveHandler;
        platformSet.OnPlatformListChanged += OnPlatformListChangedHandler;
        LevelManager.singleton.OnNewStartSet += OnRespawnHandler;
        PlaceElements();
        isInited = true;
        OnInited?.Invoke();
    }

    private void OnRespawnHandler(Vector3 newStart, int height) {
        UnblockPlatforms();
        platformCameraGO.SetActive(true);
    }

    private void OnPlatformListChangedHandler(int height) {
        PlaceElements();
	}

	private void OnDisable() {
        // The set and level subscriptions exist only after Init, so they are removed only then.
        // The static checker events were added in OnEnable and are always removed.
        if (isInited) {
            platformSet.OnPlatformRemoved -= PlatformRemoveHandler;
            platformSet.OnPlatformListChanged -= OnPlatformListChangedHandler;
            LevelManager.singleton.OnNewStartSet -= OnRespawnHandler;
        }
        PlacementOccupationChecker.OnFinishDetected -= OnFinishDetectedHandler;
        PlacementOccupationChecker.OnObstacleInPlacementZoneDetected -= OnBlockedHandler;
        PlacementOccupationChecker.OnPlatformDetected_Early -= PlatformDetecktedHandler;
	}

	private void PlatformRemoveHandler(int height) {
        UnblockPlatforms();
        // The newly exposed front platform at that height moves into its slot after
        // platformShowTimeDelay seconds rather than at once.
        StartCoroutine(DelayedPlacePlatformInSlot(height));
	}

	private void BlockPlatform(GameObject platform, bool isBlocked) {
		platform.GetComponent<Platform>().SetState(isBlocked);
		if (OnBlockGameObject != null) {
			OnBlockGameObject(gameObject, isBlocked);
		}
	}

	private void OnBlockedHandler(int height) {
		var result = platformSet.GetList(height);
        if (result != null && result.Count > 0)
        {
            BlockPlatform(result.Peek(), true);
        }
    }

    public Transform BlockRandomPlatform()
    {
        List<Platform> platforms = new List<Platform>();
        foreach (var list in platformSet.platforms.Values)
        {
            // Only front platforms that are currently selectable are candidates, so already
            // blocked ones are skipped.
            if (list != null && list.Count > 0 && list.Peek().GetComponent<Platform>().IsSelectable == true)
            {
                platforms.Add(list.Peek().GetComponent<Platform>());
            }
        }
        // Returns null when nothing is selectable, and in that case no platform is blocked.
        if (platforms.Count == 0)
        {
            return null;
        }
        UnityEngine.Random.InitState((int)Time.realtimeSinceStartup * 10);
        var randomIndex = UnityEngine.Random.Range(0, platforms.Count);
        randomlyBlockedPlatform = platforms[randomIndex].gameObject;
        BlockPlatform(randomlyBlockedPlatform, true);
        return randomlyBlockedPlatform.transform;
    }

    public void UnBlockRandomPlatform()
    {
        if (randomlyBlockedPlatform != null)
        {
            BlockPlatform(randomlyBlockedPlatform, false);
            randomlyBlockedPlatform = null;
        }
    }

    private void PlatformDetecktedHandler()
    {
        UnblockPlatforms();
    }

    private void UnblockPlatforms()
    {
        foreach (var list in platformSet.platforms.Values)
        {
            if (list != null && list.Count > 0 && list.Peek() != randomlyBlockedPlatform)
            {
                BlockPlatform(list.Peek(), false);
            }
        }
    }

    private void OnFinishDetectedHandler()
    {
        platformCameraGO.SetActive(false);
    }

	private void PlacePlatformInSlot(int height) {
		var list = platformSet.GetList(height);
		if (list != null && list.Count > 0) {
			var element = list.Peek();
			element.transform.position = GetPlacePosition(height, element);
		}
	}

	private IEnumerator DelayedPlacePlatformInSlot(int height) {
		yield return new WaitForSeconds(platformShowTimeDelay);
		PlacePlatformInSlot(height);
	}

	public void PlaceElements() {
		int height = 0;
		foreach (var element in platformSet.platforms) {
			height = element.Key;
			var queue = element.Value;
			if (queue != null && queue.Count > 0) {
				queue.Peek().transform.position = GetPlacePosition(height, queue.Peek());
			}
		}
	}

	public Vector3 GetPlacePosition(int index, GameObject element) {
        // Slot spacing uses the element's full collider height: index × (2 × extents.y) plus index
        // × elementSpaces. Example: extents.y 0.5 and elementSpaces (0,20,0) put height 2 at
        // placementPosition + (0, 2 + 40, 0).
        float platformOffsetY = element.GetComponentInChildren<Collider2D>().bounds.extents.y * 2;
        return placementPosition + new Vector3(0, index * platformOffsetY, 0) + (index * elementSpaces);
	}
}
