/*
 * Parameterless UnityEvent subclass marked serializable so it can be a serialized field set in the
 * Inspector.
 */
using UnityEngine.Events;

namespace View.Events {
    [System.Serializable]
    public class OfflineEvent : UnityEvent {}
}
