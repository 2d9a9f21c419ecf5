// Stand-in for UnityEngine.Events' UnityEvent, UnityEvent<T0> and UnityAction: lists of runtime
// listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a copy made by Instantiate starts with none.
        [NonSerialized] private List<Delegate> calls;

        protected void AddCall(Delegate call)
        {
            if (calls == null)
            {
                calls = new List<Delegate>();
            }
            calls.Add(call);
        }

        /// Removes every entry of the same method on the same target.
        protected void RemoveCall(Delegate call)
        {
            if (calls != null)
            {
                calls.RemoveAll(c => c.Equals(call));
            }
        }

        public void RemoveAllListeners()
        {
            if (calls != null)
            {
                calls.Clear();
            }
        }

        /// A snapshot: listeners added or removed during an Invoke take effect on the next one.
        protected Delegate[] Calls()
        {
            return calls == null ? Array.Empty<Delegate>() : calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
