using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs tasks scheduled from any thread (such as ad SDK callbacks) on the main thread in Update.
/// </summary>
public class TaskExecutorScript : MonoBehaviour
{
    public static TaskExecutorScript singleton;

    private readonly Queue<Task> tasks = new Queue<Task>();
    private readonly object tasksLock = new object();

    private void Awake()
    {
        if (singleton == null) {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        } else if (singleton != this) {
            Destroy(this);
        }
    }

    public void ScheduleTask(Task task)
    {
        lock (tasksLock) {
            tasks.Enqueue(task);
        }
    }

    private void Update()
    {
        Task[] pending;
        lock (tasksLock) {
            if (tasks.Count == 0) {
                return;
            }
            pending = tasks.ToArray();
            tasks.Clear();
        }
        // Run outside the lock, so a task may schedule another one.
        foreach (Task task in pending) {
            task.Execute();
        }
    }

    private void OnDestroy()
    {
        if (singleton == this) {
            singleton = null;
        }
    }
}
