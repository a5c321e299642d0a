using UnityEngine;
public class QualityTweaker : MonoBehaviour
{
	private void Awake()
	{
		Object.DontDestroyOnLoad(this);
	}

	private void Start()
	{
		SetQuality();
	}

	private void SetQuality()
	{
		// vSyncCount of 2 caps rendering at every second refresh, which takes precedence over
		// targetFrameRate on platforms that honour vsync.
		QualitySettings.vSyncCount = 2;
		Application.targetFrameRate = 60;
		// Scales down to 720 lines keeping aspect ratio, e.g. 1920x1080 becomes 1280x720; screens
		// at or below 720 are left unchanged.
		float num = 720f / (float)Screen.currentResolution.height;
		if (num < 1f)
		{
			Screen.SetResolution((int)((float)Screen.currentResolution.width * num), (int)((float)Screen.currentResolution.height * num), fullscreen: true);
		}
	}
}
