/*
 * Marks a checkpoint for RespawnManager. The player's first entry reports it, records the position
 * in metPosition and turns this collider off, so it fires only once. Start stores the offset from
 * the associated platform, and the level-start handler copies that platform's height.
 * RespawnManager uses both the offset and the height to place the restart platform and the player.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class RespawnPoint : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField] private Platform associatedPlatform;

    #endregion

    #region Fields

    [HideInInspector]
    public Vector3 metPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 platformDeltaPos;
    public int height;
    
    private RespawnManager respawnManager;

	private LevelManager levelManager;
    
    #endregion
    
    #region Monobehaviour
    void Start ()
    {
	    levelManager = LevelManager.singleton;
        respawnManager = FindObjectOfType<RespawnManager>();
        
        if (associatedPlatform != null)
        {
            // For a point at (12, 3) above a platform at (11, 1), the offset is (1, 2); respawning
            // subtracts it to find the platform spot.
            platformDeltaPos = transform.position - associatedPlatform.transform.position;    
        }

	    levelManager.OnLevelStart += OnLevelStartHandler;
    }
    
    /// <summary>
    /// levelManager is null before Start, so the first enable does not subscribe.
    /// </summary>
    private void OnEnable()
    {
        // Start subscribes the first time; a later enable renews what OnDisable released.
        if (levelManager != null)
        {
            levelManager.OnLevelStart += OnLevelStartHandler;
        }
    }

    private void OnDisable()
    {
	    levelManager.OnLevelStart -= OnLevelStartHandler;
    }
    
    private void OnLevelStartHandler()
    {
	    if (associatedPlatform != null)
	    {
		    height = associatedPlatform.height;
	    }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER)
        {
            // RespawnReached runs before metPosition is set, so its OnRespawnPointReached
            // listeners still see the previous metPosition.
            respawnManager.RespawnReached(this);
            metPosition = transform.position;
            GetComponent<Collider2D>().enabled = false;
            
        }
    }
    #endregion

}
