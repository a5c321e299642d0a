using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action after a delay of scaled time, on a hidden object that outlives scene loads.
/// </summary>
public class Invoker : MonoBehaviour
{
    private static Invoker instance;

    public static void InvokeDelayed(Action action, float delay)
    {
        if (instance == null) {
            GameObject go = new GameObject("Invoker");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Invoker>();
        }
        instance.StartCoroutine(DelayedRoutine(action, delay));
    }

    private static IEnumerator DelayedRoutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
