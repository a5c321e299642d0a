/*
 * Shows whole seconds since the level loaded, truncated and refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDuration : MonoBehaviour
{
    [SerializeField]
    private Text timeText;

    private void Update()
    {
        timeText.text = ((int) (Time.timeSinceLevelLoad)).ToString();
    }
}
