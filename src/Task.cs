using System;

/// <summary>
/// A piece of work queued on TaskExecutorScript to run on the main thread.
/// </summary>
public class Task
{
    private readonly Action action;

    public Task(Action action)
    {
        this.action = action;
    }

    public void Execute()
    {
        if (action != null) {
            action();
        }
    }
}
