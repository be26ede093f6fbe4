// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners (as wired in the inspector or by
// AddListener) called in order by Invoke, e.g. a button's onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}
