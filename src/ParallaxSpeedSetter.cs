/*
 * Keeps the Parallax speed at speedCoef times the level speed, for example -0.3 × 10 = -3. It is
 * set at Start and again on each level speed change.
 */
using UnityEngine;

public class ParallaxSpeedSetter : MonoBehaviour
{
    [SerializeField]
    private float speedCoef = -0.3f;
    [SerializeField]
    private Parallax parallax;
    
    // Start is called before the first frame update
    void Start()
    {
        this.parallax.speed = speedCoef * LevelManager.singleton.LevelSpeed;
        LevelManager.singleton.OnLevelSpeedChanged += OnLevelSpeedChangedHandler;
    }

    private void OnLevelSpeedChangedHandler(float newSpeed)
    {
        this.parallax.speed = speedCoef * LevelManager.singleton.LevelSpeed;
    }

    private void OnDisable() {
        // The manager may already be gone when this object is torn down, hence the check.
        if(LevelManager.singleton != null) {
            LevelManager.singleton.OnLevelSpeedChanged -= OnLevelSpeedChangedHandler;
        }
    }
}
