using UnityEngine;

/// <summary>
/// Unity.Debug class wrapper
/// </summary>
public class LullDebug : MonoBehaviour
{
    /// <summary>
    /// The body is empty, so a call has no effect.
    /// </summary>
    public static void Debug(string message)
    {
    }
}
