/*
 * Holds per-height FIFO queues of platform objects, shared through LevelManager; the front of each
 * queue is the platform on offer. Adding stamps the platform's height and raises
 * OnPlatformListChanged, while PullPlatform dequeues and raises OnPlatformRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformSet {

    public Dictionary<int, Queue<GameObject>> platforms = new Dictionary<int, Queue<GameObject>>();
    public Action<int> OnPlatformListChanged;
    public Action<int> OnPlatformRemoved;

    /// <summary>
    /// Raises OnPlatformListChanged even when the height was absent.
    /// </summary>
    public void ClearElementList(int height) {
        if (platforms.ContainsKey(height) == true) {
            platforms.Remove(height);
        }
        if (OnPlatformListChanged != null) {
            OnPlatformListChanged(height);
        }
    }

    /// <summary>
    /// Both overloads add one element at a time, so listeners get one change event per platform.
    /// </summary>
    public void AddElementList(Queue<GameObject> list, int height) {
        foreach (var element in list) {
            AddOneElementToList(element, height);
        }
    }

    public void AddElementList(IEnumerable<GameObject> list, int height) {
        foreach (var element in list) {
            AddOneElementToList(element, height);
        }
    }

    public void AddOneElementToList(GameObject element, int height) {
        element.GetComponent<Platform>().height = height;
        if (platforms.ContainsKey(height) == true) {
            // A key that holds null gets a fresh queue rather than failing.
            if (platforms[height] == null) {
                platforms[height] = new Queue<GameObject>();
            }
        } else {
            platforms.Add(height, new Queue<GameObject>());
        }
        platforms[height].Enqueue(element);
        if (OnPlatformListChanged != null) {
            OnPlatformListChanged(height);
        }
    }

    public int GetListCount(int height) {
        if (platforms.ContainsKey(height) == true) {
            return platforms[height].Count;
        }
        return 0;
    }

    public Queue<GameObject> GetList(int height) {
        if (platforms.ContainsKey(height) == true) {
            return platforms[height];
        }
        return null;
    }

    public GameObject PullPlatform(int height) {
        GameObject go = null;
        // Returns null for an unknown height. An existing but empty queue makes Dequeue throw.
        if (platforms.ContainsKey(height) == true) {
            go = platforms[height].Dequeue();
            if (OnPlatformRemoved != null) {
                OnPlatformRemoved(height);
            }
        }
        return go;
    }

}
