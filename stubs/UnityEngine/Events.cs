// Stand-in for the Unity engine's UnityEngine.Events (not the real engine): the UnityAction callback
// delegates and UnityEvent / UnityEvent<T0>, which call their listeners in the order they were added;
// a listener is removed by delegate equality.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void Add(Delegate listener)
        {
            if (listener != null)
            {
                listeners.Add(listener);
            }
        }

        internal void Remove(Delegate listener)
        {
            listeners.RemoveAll(existing => existing.Equals(listener));
        }

        /// <summary>A copy, so listeners that change the list while it runs do not disturb the call.</summary>
        internal Delegate[] Listeners
        {
            get { return listeners.ToArray(); }
        }

        internal int ListenerCount
        {
            get { return listeners.Count; }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in Listeners)
            {
                ((UnityAction)listener)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Listeners)
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}
