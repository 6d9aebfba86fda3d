/*
 * Queues actions, with any bound arguments captured in closures, and runs them one per frame on a
 * coroutine of this component. Each ToTaskQueue overload drops a null action, wraps the rest and
 * starts the coroutine if none is running. Enabling the component starts the coroutine and
 * disabling it stops it. The coroutine drains batches until both lists are empty, then clears its
 * handle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskDispatcher : MonoBehaviour
{
    private List<Action> _taskQueue = new List<Action>();
    private List<Action> _executeQueue = new List<Action>();
    /// <summary>
    /// Handle of the running ExecuteQueue. Null means none is running, which is how
    /// TryStartToExecuteQueue avoids starting a second one.
    /// </summary>
    private Coroutine _coroutine;

    private void OnEnable()
    {
        TryStartToExecuteQueue();
    }

    private void OnDisable()
    {
        TryStopToExecuteQueue();
    }

    private void TryStartToExecuteQueue()
    {
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(ExecuteQueue());
        }
    }

    private void TryStopToExecuteQueue()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            // Cleared so a later enable or enqueue can start a new coroutine.
            _coroutine = null;
        }
    }

    /// <summary>
    /// Returns a one-argument delegate that, when invoked, queues toConvert with that argument
    /// instead of running it at once.
    /// </summary>
    public Action<T> BindTaskAction<T>(Action<T> toConvert)
    {
        return (arg0) => ToTaskQueue<T>(toConvert, arg0);
    }

    public void ToTaskQueue(Action toConvert)
    {
        if (toConvert == null) return;
        _taskQueue.Add(() =>
        {
            toConvert();
        });
        TryStartToExecuteQueue();
    }

    public void ToTaskQueue<T0>(Action<T0> toConvert, T0 arg0)
    {
        if (toConvert == null) return;
        _taskQueue.Add(() =>
        {
            toConvert(arg0);
        });
        TryStartToExecuteQueue();
    }

    public void ToTaskQueue<T0, T1>(Action<T0, T1> toConvert, T0 arg0, T1 arg1)
    {
        if (toConvert == null) return;
        _taskQueue.Add(() =>
        {
            toConvert(arg0, arg1);
        });
        TryStartToExecuteQueue();
    }

    public void ToTaskQueue<T0, T1, T2>(Action<T0, T1, T2> toConvert, T0 arg0, T1 arg1, T2 arg2)
    {
        if (toConvert == null) return;
        _taskQueue.Add(() =>
        {
            toConvert(arg0, arg1, arg2);
        });
        TryStartToExecuteQueue();
    }

    public void ToTaskQueue<T0, T1, T2, T3>(Action<T0, T1, T2, T3> toConvert, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
    {
        if (toConvert == null) return;
        _taskQueue.Add(() =>
        {
            toConvert(arg0, arg1, arg2, arg3);
        });
        TryStartToExecuteQueue();
    }

    private IEnumerator ExecuteQueue()
    {
        // Waits a frame first, so a task queued now never runs in the same frame.
        yield return null;

        while (0 < _taskQueue.Count || 0 < _executeQueue.Count)
        {
            // Tasks queued while a batch runs land in _taskQueue and run in the next batch; tasks
            // left by a batch stopped on disable run first.
            _executeQueue.AddRange(_taskQueue);
            _taskQueue.Clear();

            while (0 < _executeQueue.Count)
            {
                // A frame passes before each task, so three tasks take three frames. A task leaves
                // the queue as it runs, so none runs twice.
                yield return null;
                Action task = _executeQueue[0];
                _executeQueue.RemoveAt(0);
                task();
            }

            _executeQueue.Clear();
            yield return null;
        }

        // Reached only with both lists empty. Clearing the handle lets the next enqueue restart
        // the loop.
        _coroutine = null;
    }
}
