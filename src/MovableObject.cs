using UnityEngine;

/// <summary>
/// Scrolls left with the level while the run goes on and the world is not idle; a respawn shifts
/// it by the world offset.
/// </summary>
public class MovableObject : MonoBehaviour
{
    // Level pieces scroll from the start; Platform clears this until it is tapped into place.
    public bool isMoving = true;

    private LevelManager levelManager;

    protected void Awake()
    {
        Subscribe();
    }

    // LevelManager.singleton is set in its own Awake, which may run after this one.
    protected void OnEnable()
    {
        Subscribe();
    }

    protected void Start()
    {
        Subscribe();
    }

    protected void OnDisable()
    {
        Unsubscribe();
    }

    protected void FixedUpdate()
    {
        LevelManager manager = LevelManager.singleton;
        if (isMoving && manager != null && manager.IsLevelStart && !manager.IsWorldIdle) {
            transform.position += Vector3.left * manager.LevelSpeed * Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// The offset is how far the world scrolled past the last checkpoint, so adding it moves the
    /// world back to where that checkpoint was met.
    /// </summary>
    public virtual void OnAddOffsetToAllObjectsHandler(float offset)
    {
        transform.position += new Vector3(offset, 0f, 0f);
    }

    private void Subscribe()
    {
        if (levelManager == null && LevelManager.singleton != null) {
            levelManager = LevelManager.singleton;
            levelManager.OnAddOffsetToAllObjects += OnAddOffsetToAllObjectsHandler;
        }
    }

    private void Unsubscribe()
    {
        if (levelManager != null) {
            levelManager.OnAddOffsetToAllObjects -= OnAddOffsetToAllObjectsHandler;
        }
        levelManager = null;
    }
}
