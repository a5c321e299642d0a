/*
 * Makes a background sprite repeat endlessly: the original clones itself once and places the twin
 * one sprite width to the right, and each of the two jumps two widths ahead when it passes the
 * wrap threshold. The leftward motion comes from Parallax; this class only wraps.
 */
using UnityEngine;

public class BackgrReturner : MonoBehaviour {


	public GameObject secondSpriteGO;
    public float sidePositionX;
    public bool duplicate = false;
	private float spriteWidth;
    public float borderWidth = 0.175f;
	private Vector3 startPosition, secondGOStartPositin;
    private SpriteRenderer sprite;
	private Vector3 delta;
    // Use this for initialization
    void Start () {

        this.startPosition = transform.position;
		this.sprite = GetComponent<SpriteRenderer> ();
		spriteWidth = (sprite.sprite.rect.size.x/sprite.sprite.pixelsPerUnit) * transform.localScale.x - borderWidth;


		if (!duplicate) {

            // Each layer keeps its own wrap threshold; the twin gets a copy of it when it is cloned.
            sidePositionX = transform.position.x - spriteWidth;
            // Set before cloning so the clone copies true and its Start skips this block, which
            // keeps it from cloning itself again.
            this.duplicate = true;
            this.secondSpriteGO = Object.Instantiate (transform.gameObject);
            this.secondSpriteGO.GetComponent<BackgrReturner> ().duplicate = true;
            this.secondSpriteGO.transform.parent = this.gameObject.transform.parent;
            this.secondSpriteGO.transform.position = this.transform.position;
            this.secondSpriteGO.transform.position += new Vector3 (spriteWidth, 0, 0);

		} 
	
	}
	void FixedUpdate () {
		
		if(transform.position.x <= sidePositionX)
        {
            
            // With width 10 and start x 0, the twin starts at 10; when the original reaches -10
            // the twin is at 0, and the original jumps to 10, right behind it. y and z snap back
            // to their start values.
            transform.position = new Vector3(transform.position.x + 2 * spriteWidth, startPosition.y, startPosition.z);

        }
	}
}
