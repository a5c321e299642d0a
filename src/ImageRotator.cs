using UnityEngine;

public class ImageRotator : MonoBehaviour {

    [SerializeField] private float deltaAngle = 1f;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Rotation is per frame, not per second, so spin speed follows the frame rate.
        transform.Rotate(new Vector3(0, 0, deltaAngle));
    }
}
