/*
 * Scrolls each background and its BackgrReturner twin sideways while the world is not idle, with
 * farther layers moving less. Each background needs a BackgrReturner whose Start has created the
 * twin.
 */
using UnityEngine;

public class Parallax : MonoBehaviour {

    public Transform[] backgrounds;
    private float[] parallaxScales;
    public float speed = -10f, smoothing = 1f;

    private Vector3 previousCamPos; 

    void Awake() {
    
        
    }

    private void Start() {

        this.parallaxScales = new float[backgrounds.Length];

        for (int i = 0; i < backgrounds.Length; i++) {
            // The scale falls with depth: z 50 gives 2, and z 100 gives 1.
            parallaxScales[i] = 100 / backgrounds[i].position.z;
        }
    }

    void FixedUpdate() {

        if (!LevelManager.singleton.IsWorldIdle) {
            for (int i = 0; i != backgrounds.Length; i++) {
                float parallax = speed * parallaxScales[i];

                Transform secondTransform = backgrounds[i].GetComponent<BackgrReturner>().secondSpriteGO.transform;

                float newPos = backgrounds[i].position.x + parallax;
                float secondNewPos = secondTransform.position.x + parallax;

                Vector3 newBackPos = new Vector3(newPos, backgrounds[i].position.y, backgrounds[i].position.z);
                Vector3 secondNewBackPos =
                    new Vector3(secondNewPos, secondTransform.position.y, secondTransform.position.z);

                // Lerping by smoothing * fixedDeltaTime covers only part of the step: speed -3 at
                // scale 2 sets a target 6 to the left, and smoothing 1 at 0.02 s moves 0.12 to the
                // left.
                backgrounds[i].position = Vector3.Lerp(backgrounds[i].position, newBackPos, smoothing * Time.fixedDeltaTime);
                secondTransform.position = Vector3.Lerp(secondTransform.position, secondNewBackPos, smoothing * Time.fixedDeltaTime);
            }
            
        }
    }
}
