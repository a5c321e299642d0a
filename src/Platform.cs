/*
 * Platform piece that the player clicks to send into play. While selectable it shows
 * selectableColor, hides its main sprite and widens a sliced background to placementSizeX;
 * otherwise it shows its default color and original width. A click raises OnPlayEffect and
 * OnPlatformSelected with the platform's height, then marks it moving. A static flag lets only one
 * click count until removeBlock clears it. Each Awake raises the static platformCount, which
 * PlatformReplacer lowers and waits on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Platform : MovableObject, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {

	[SerializeField] protected Color selectableColor = Color.green;
	[SerializeField] protected Color blockedColor = Color.red;
	/// <summary>
	/// Color.clear means unset, so Awake then copies the background renderer's current color.
	/// </summary>
	[SerializeField] protected Color defaultBackgrColor = Color.clear;
	[SerializeField] private float placementSizeX = 3f;
	public static int platformCount = 0;

	[SerializeField] protected SpriteRenderer mainSprite;
	[SerializeField] protected SpriteRenderer backgrSprite;

	[SerializeField] protected GameObject untouchedPlatformGO;
	public int height = -1;

	private static bool isBlockedForSelection = false;
	public static Action<int> OnPlatformSelected;
	public static Action<Vector3> OnPlayEffect;
	private float startSizeX;
	public float PlatformSize {
		get {
			return startSizeX;
		}
		private set {
			startSizeX = value;
		}
	}
	protected void Awake() {
		base.Awake();
		platformCount++;
		// Records the original sliced width only if none is stored yet, since RestoreSize returns
		// to it.
		if (backgrSprite.drawMode == SpriteDrawMode.Sliced && startSizeX <= 0)
        {
			startSizeX = backgrSprite.size.x;
			LullDebug.Debug("startSizeX: " + startSizeX);
		}
		if (defaultBackgrColor == Color.clear) {
			defaultBackgrColor = new Color(backgrSprite.color.r, backgrSprite.color.g, backgrSprite.color.b, backgrSprite.color.a);
		}
		IsSelectable = true;
		isMoving = false;
	}

	private bool isSelectable = true;
	public bool IsSelectable {
		get {
			return isSelectable;
		}
		set {
			isSelectable = value;
			if (value == false) {
				backgrSprite.color = defaultBackgrColor;
				mainSprite.enabled = true;
				RestoreSize();
			} else {
				backgrSprite.color = selectableColor;
				mainSprite.enabled = false;
				SetDefaultSize();
			}
		}
	}

	public override void OnAddOffsetToAllObjectsHandler(float offset)
	{
		if (isMoving == true) {
			// A moving platform is sent to the PlatformReuser's position when the world offset
			// shifts.
			gameObject.transform.position = FindObjectOfType<PlatformReuser>().transform.position;
		}
	}

	private void removeBlock() {
		isBlockedForSelection = false;
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (isSelectable == true && isBlockedForSelection == false) {
			isBlockedForSelection = true;
			// The static block lasts one frame's deltaTime, so further clicks in that window are
			// ignored on every platform.
			Invoke("removeBlock", Time.deltaTime);
			PlayEffect();
			if (OnPlatformSelected != null) {
				OnPlatformSelected(height);
			}
			IsSelectable = false;
			backgrSprite.color = defaultBackgrColor;
			RestoreSize();
			isMoving = true;
		}
	}

	public GameObject DuplicatePlatform() {
		if (untouchedPlatformGO == null) {
			untouchedPlatformGO = gameObject;
		}
		// Without an untouched template the platform clones itself. The clone is activated and
		// given this platform's original width.
		var clone = Instantiate<GameObject>(untouchedPlatformGO);
		clone.SetActive(true);
		if (startSizeX > 0) {
			clone.GetComponent<Platform>().PlatformSize = startSizeX;
		}
		return clone;
	}

	public void SetState(bool isBlocked) {
		// Unlike the IsSelectable setter, this changes only the flag and background color; sprite
		// visibility and size stay as they are.
		isSelectable = !isBlocked;
		backgrSprite.color = isBlocked ? blockedColor : selectableColor;
	}

	public void OnPointerDown(PointerEventData eventData)
	{

	}

	public void OnPointerUp(PointerEventData eventData)
	{

	}

	private void FixedUpdate()
	{
		base.FixedUpdate();
	}

	private void OnDestroy()
	{
		platformCount = 0;
		isBlockedForSelection = false;
	}

	private void SetDefaultSize()
    {
		if (backgrSprite.drawMode == SpriteDrawMode.Sliced)
			backgrSprite.size = new Vector2(placementSizeX, backgrSprite.size.y);
	}

	private void RestoreSize()
    {
		if (backgrSprite.drawMode == SpriteDrawMode.Sliced)
			backgrSprite.size = new Vector2(startSizeX, backgrSprite.size.y);

	}

	private void PlayEffect()
    {
		if (OnPlayEffect != null) {
			OnPlayEffect(gameObject.transform.position + Vector3.Scale(backgrSprite.bounds.extents, new Vector3(1, -1, 1)));
		}
	}

	public Vector3 GetPlatformCenter()
    {
		// Adds the background extents scaled by (1,-1,1): extents (1.5, 0.5) at position (0,0)
		// give (1.5, -0.5).
		return gameObject.transform.position + Vector3.Scale(backgrSprite.bounds.extents, new Vector3(1, -1, 1));
	}
}
