/*
 * Shows lives as icons. Start fills the panel with one tinted available-life icon per maximum
 * life. Each life-count change from LifeController hides the icon at that list index and puts a
 * tinted spent-life icon at that position in the panel, which then plays a stretch animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LifeUI : MonoBehaviour {
	[SerializeField] private LifeController lifeController;
	[SerializeField] private RectTransform lifePanel;
	[SerializeField] private GameObject availibleLifePrefab;
	[SerializeField] private GameObject spentLifePrefab;

	[SerializeField] private Color hoodColor = Color.white;
	private int maxLifeCount;
	private List<GameObject> lifes = new List<GameObject>();

	private void Awake()
	{
		if (lifeController == null)
			lifeController = FindObjectOfType<LifeController>();

		lifeController.OnLifeCountChanged += OnLifeCountChangedHandler;
	}

	void Start () {
		maxLifeCount = lifeController.MaxLifes;

		for (var i = 1; i <= lifeController.MaxLifes; i++)
		{
			var go = Instantiate(availibleLifePrefab, lifePanel);
			go.GetComponent<Image>().color = hoodColor;
			lifes.Add(go);
		}
	}

	private void OnDestroy()
	{
		if (lifeController != null)
			lifeController.OnLifeCountChanged -= OnLifeCountChangedHandler;
	}

	void OnLifeCountChangedHandler(int lifeCount)
	{
		SetLifeCount(lifeCount);
	}

	void AnimateLose(GameObject go)
	{
		if (go.activeInHierarchy)
			StartCoroutine(AnimateLifeLose(go, Time.unscaledDeltaTime * 3));
	}

	IEnumerator AnimateLifeLose(GameObject go, float duration)
	{
		var delta = Time.unscaledDeltaTime;

		// The duration is split in half: first the y scale eases toward 1.5, then back toward 1,
		// each step waiting the unscaled delta read at the start.
		duration /= 2;
		var curDuration = duration;

		while (curDuration >= 0) 
		{
			go.transform.localScale = new Vector3(1, Mathf.Lerp(go.transform.localScale.y, 1.5f, (1 - curDuration / duration)), 1);
			curDuration -= delta;
			yield return new WaitForSecondsRealtime(delta); 
		}
		while(curDuration <= duration)
		{
			go.transform.localScale = new Vector3(1, Mathf.Lerp(go.transform.localScale.y, 1, curDuration / duration), 1);
			curDuration += delta;
			yield return new WaitForSecondsRealtime(delta);
		}
	}

	void SetLifeCount(int lifeCount) {
		// Negative counts are ignored.
		if (lifeCount < 0)
			return;
		var go = Instantiate(spentLifePrefab, lifePanel);
		go.GetComponent<Image>().color = hoodColor;
		// lifeCount indexes the icon to replace; the spent icon takes that sibling position and is
		// appended to the list, while the hidden icon is removed from it. For example, with three
		// icons and a count of 2, the third icon is hidden and the spent icon sits at position 2.
		lifes[lifeCount].SetActive(false);
		go.transform.SetSiblingIndex(lifeCount);
		lifes.RemoveAt(lifeCount);
		lifes.Add(go);
		AnimateLose(go);
	}
}
