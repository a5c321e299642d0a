/*
 * Collects the platforms for one height row. Each instance catches platforms entering its trigger,
 * tags them with its height and reparents them under the ElementSetPlacerUI. Once
 * Platform.platformCount reaches zero, it tops the row up with clones to platformSetSize, adds the
 * row to the shared PlatformSet, hides its platforms and deactivates itself. Static fields shared
 * by all rows count the rows still pending and track the leftmost platform. The last row to finish
 * sets LevelManager's start position, raises OnAllPlatformsCollected and initialises the placer.
 */
using System;
using UnityEngine;

public class PlatformReplacer : MonoBehaviour {

	[SerializeField] private Vector3 hiddenPosition = new Vector3(100, 100, -100);
	[SerializeField] private int height = 1;
	private PlatformSet platformSet;
	private ElementSetPlacerUI elementPlacerUI;
	private System.Collections.Generic.List<GameObject> platformList = new System.Collections.Generic.List<GameObject>();
	private static bool isAllRowsReady = false;
	public Action OnAllPlatformsCollected;
	private static int rowCount = 0;
	private static Vector3 lowerPosition = Vector3.positiveInfinity;

	void Awake() {
		// Each new row resets the shared state, so all rows must wake before any of them finishes.
		isAllRowsReady = false;
		lowerPosition = Vector3.positiveInfinity;
		rowCount++;
	}

	void Start () {
		elementPlacerUI = FindObjectOfType<ElementSetPlacerUI>();
		platformSet = LevelManager.singleton.platformSet;
		StartCoroutine(AddManyPlatformsToList(LevelManager.singleton.platformSetSize));
	}
	
	private void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == GlobalParams.TAG_PLATFORMS && other.GetComponent<Platform>() != null) {
			platformList.Add(other.gameObject);
			// Each caught platform lowers the global counter that the collection coroutine waits
			// on.
			Platform.platformCount--;
			if (other.transform.position.x < lowerPosition.x) {
				lowerPosition = other.transform.position;
				LullDebug.Debug("lowerPosition: " + lowerPosition);
			}
			other.GetComponent<Platform>().height = height;
			other.transform.SetParent(elementPlacerUI.transform);
		}
	}

	private System.Collections.IEnumerator AddManyPlatformsToList(int maxCount) {
		// Waits until every awakened platform has been caught by some row.
		while (Platform.platformCount > 0) {	//ждем, когда на данный моменмент не останется платформ, но за кадр может появиться новая
			yield return null;
		}
		// An empty row stays empty. A row of 2 with maxCount 15 gets 13 clones of its first
		// platform.
		if (platformList.Count < maxCount && platformList.Count > 0) {
			for (int i = platformList.Count; i < maxCount; i++) {		//если на данной высоте платформ больше не оказалось, то создает из существующей
				var clone = platformList[0].GetComponent<Platform>().DuplicatePlatform();
				platformList.Add(clone);
				Platform.platformCount--;
			}
		}
		platformSet.AddElementList(platformList, height);		//добавление сразу всех платформ за раз вместо добавления в цикле сразу по отдельной платфоме
		HideAllPlatfroms();
		CheckAllRows();
	}

	private System.Collections.IEnumerator AddCollectedAndSotedListToPlatformSets() {
		while (Platform.platformCount > 0)
			yield return null;
		SortList();
		platformSet.AddElementList(platformList, height);     //добавление сразу всех платформ за раз вместо добавления в цикле сразу по отдельной платфоме
		HideAllPlatfroms();
		CheckAllRows();
	}

	private void CheckAllRows() {
		// Decrements rowCount and then compares: with three rows, only the third call sees 0 and
		// proceeds.
		isAllRowsReady = (rowCount -= 1) <= 0;
		gameObject.SetActive(false);
		if (isAllRowsReady) {
			LevelManager.singleton.startPosition = GetStartPosition();
			LullDebug.Debug("Start position = " + LevelManager.singleton.startPosition);
			if (OnAllPlatformsCollected != null) {
				OnAllPlatformsCollected(); //отпускает платформы на волю
			}
			if (elementPlacerUI.isInited == false)
				elementPlacerUI.Init();
		}
	}

	private void HideAllPlatfroms() {
		foreach (GameObject go in platformList) {
			go.transform.position = hiddenPosition;
		}
	}

	private Vector3 GetStartPosition() {
		return lowerPosition;
	}

	private void SortList() {
		platformList.Sort((x, y) => {
			return x.transform.position.x.CompareTo(y.transform.position.x);
		});
	}
}
