/*
 * Shows a frame rate once per updateRate seconds, taken from that single frame's deltaTime and
 * truncated: 0.0167 s gives 59.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsText : MonoBehaviour
{
    [SerializeField]
    private Text fpsText;

    private float updateRate = 1f;
    private float curTime;

    private void Update()
    {
        curTime -= Time.deltaTime;
        if (curTime <= 0)
        {
            fpsText.text = ((int)(1f / Time.deltaTime)).ToString();
            curTime = updateRate;
        }
    }
}
