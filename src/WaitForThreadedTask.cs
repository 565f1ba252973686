using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// 在工作线程中执行任务，协程等待其结束。
/// An exception thrown by the task is logged on the main thread when the wait ends.
/// </summary>
public class WaitForThreadedTask : CustomYieldInstruction
{
    private volatile bool isDone;
    private Exception error;

    public WaitForThreadedTask(Action task, System.Threading.ThreadPriority priority)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                task();
            }
            catch (Exception e)
            {
                error = e;
            }
            isDone = true;
        });
        thread.IsBackground = true;
        thread.Priority = priority;
        thread.Start();
    }

    public override bool keepWaiting
    {
        get
        {
            if (!isDone)
                return true;
            if (error != null)
            {
                Debug.LogException(error);
                error = null;
            }
            return false;
        }
    }
}
