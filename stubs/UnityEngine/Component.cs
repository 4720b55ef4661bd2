// Stand-in for the Unity engine's UnityEngine.Component and UnityEngine.Behaviour (not the real engine):
// a part attached to one GameObject, with the lookups the game makes through it, and the enabled flag
// of behaviours. The messages (Awake, OnEnable, OnDisable, OnDestroy) are sent from here.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Ties each component to its owning game object, forwards lookups to it, and passes the
    /// engine's lifecycle messages on to Engine: the first activation sends Awake once and then
    /// OnEnable, deactivation sends OnDisable, and destroying sends OnDisable and OnDestroy before
    /// removing the component from its owner; in Behaviour, the enabled flag gates OnEnable and
    /// OnDisable. Unlike Unity, which logs an error when a Transform is destroyed, this stub
    /// ignores the call without a message.
    /// </summary>
    public class Component : Object
    {
        private GameObject owner;

        internal bool awoken;

        internal void Attach(GameObject gameObject)
        {
            owner = gameObject;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set
            {
                if (owner == null)
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        internal Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        internal T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        internal T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        /// <summary>Whether OnEnable/OnDisable apply (behaviours that are enabled).</summary>
        internal virtual bool IsEnabledForMessages
        {
            get { return true; }
        }

        /// <summary>The game object became active in the hierarchy (or this was added to an active one).</summary>
        internal void OnGameObjectActivated()
        {
            if (destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Engine.SendMessage(this, "Awake");
                if (destroyed)
                {
                    return;
                }
            }
            if (IsEnabledForMessages)
            {
                Engine.SendMessage(this, "OnEnable");
                Engine.ComponentEnabled(this);
            }
        }

        internal void OnGameObjectDeactivated()
        {
            if (destroyed || !awoken)
            {
                return;
            }
            if (IsEnabledForMessages)
            {
                Engine.SendMessage(this, "OnDisable");
            }
            Engine.ComponentDeactivated(this);
        }

        /// <summary>OnDisable (when it was active) and OnDestroy (when it had woken up).</summary>
        internal void SendDestroyMessages(bool wasActive)
        {
            if (destroyed)
            {
                return;
            }
            if (awoken && wasActive && IsEnabledForMessages)
            {
                Engine.SendMessage(this, "OnDisable");
            }
            if (awoken)
            {
                Engine.SendMessage(this, "OnDestroy");
            }
            Engine.ComponentDestroyed(this);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                // A transform goes only with its game object.
                return;
            }
            SendDestroyMessages(owner != null && owner.activeInHierarchy);
            destroyed = true;
            if (owner != null)
            {
                owner.RemoveComponent(this);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (destroyed || !awoken || gameObject == null || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Engine.SendMessage(this, "OnEnable");
                    Engine.ComponentEnabled(this);
                }
                else
                {
                    Engine.SendMessage(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabledForMessages
        {
            get { return enabledFlag; }
        }
    }
}
