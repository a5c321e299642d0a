/*
 * Persists across scenes. At start it sets vSync, a 60 fps target, and scales a taller screen down
 * to 720 pixels high, so 1920x1080 becomes 1280x720.
 */
using UnityEngine;
public class QualityTweaker : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	private void Start()
	{
		SetQuality();
	}

	private void SetQuality()
	{
		QualitySettings.vSyncCount = 2;
		Application.targetFrameRate = 60;
		float scale = 720f / Screen.currentResolution.height;
		if (scale < 1f)
		{
			Screen.SetResolution((int)(Screen.currentResolution.width * scale), (int)(Screen.currentResolution.height * scale), fullscreen: true);
		}
	}
}
