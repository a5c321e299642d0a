// Stand-in for the PerlinShake camera shake script: setting testPosition starts a noise-driven
// shake of this transform's local position that fades out over `duration` seconds and ends back
// exactly where it began.
using UnityEngine;

public class PerlinShake : MonoBehaviour
{
    public float duration = 0.5f;
    public float speed = 20f;
    public float magnitude = 0.1f;

    // Setting this starts a shake; it is cleared as the shake starts.
    public bool testPosition;

    private bool shaking;
    private float elapsed;
    private float seed;
    private Vector3 origin;
    private Vector3 lastOffset;

    public bool IsShaking
    {
        get { return shaking; }
    }

    private void Update()
    {
        if (testPosition)
        {
            testPosition = false;
            StartShake();
        }
        if (!shaking)
            return;

        // If something else moved the transform since the last frame, follow that move.
        Vector3 current = transform.localPosition;
        Vector3 expected = origin + lastOffset;
        if (Mathf.Abs(current.x - expected.x) > 1e-4f || Mathf.Abs(current.y - expected.y) > 1e-4f || Mathf.Abs(current.z - expected.z) > 1e-4f)
            origin = current - lastOffset;

        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            StopShake();
            return;
        }

        float percent = elapsed / duration;
        // Full strength for the first half, then fades to nothing.
        float damper = 1f - Mathf.Clamp(2f * percent - 1f, 0f, 1f);
        float t = seed + elapsed * speed;
        float x = Noise(t) * 2f - 1f;
        float y = Noise(t + 57.3f) * 2f - 1f;
        lastOffset = new Vector3(x * magnitude * damper, y * magnitude * damper, 0f);
        transform.localPosition = origin + lastOffset;
    }

    private void OnDisable()
    {
        if (shaking)
            StopShake();
    }

    private void StartShake()
    {
        // A shake started during another one keeps the original resting position.
        if (!shaking)
        {
            origin = transform.localPosition;
            lastOffset = Vector3.zero;
        }
        shaking = true;
        elapsed = 0f;
        seed = Random.Range(0f, 1000f);
    }

    private void StopShake()
    {
        shaking = false;
        elapsed = 0f;
        lastOffset = Vector3.zero;
        transform.localPosition = origin;
    }

    // Smooth 1D value noise in [0, 1].
    private static float Noise(float t)
    {
        int i = Mathf.FloorToInt(t);
        float f = t - i;
        float u = f * f * (3f - 2f * f);
        return Mathf.Lerp(Hash(i), Hash(i + 1), u);
    }

    private static float Hash(int n)
    {
        unchecked
        {
            uint h = (uint)n * 374761393u;
            h = (h ^ (h >> 13)) * 1274126177u;
            h ^= h >> 16;
            return (h & 0xFFFFFF) / (float)0xFFFFFF;
        }
    }
}
