using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Launcher.Launcher.Scripts.Core
{
    /// <summary>
    /// Queues actions from any thread and runs them on the main thread, in the order queued, when
    /// Unity calls Update.
    /// </summary>
    public sealed class Dispatcher : MonoBehaviour
    {
        private readonly ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();

        public void EnqueueAction(Action action)
        {
            _actions.Enqueue(action);
        }

        private void Update()
        {
            Action action;
            while (_actions.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
