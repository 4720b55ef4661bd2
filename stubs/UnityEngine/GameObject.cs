// Stand-in for the Unity engine's UnityEngine.GameObject (not the real engine): a named object holding
// a list of components (its transform first), its own active flag and the lookups over its components
// and its hierarchy. Adding a component and changing the active state send Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        private readonly Transform ownTransform;

        private bool activeFlag = true;

        /// <summary>Set by DontDestroyOnLoad on a root object: it stays when a scene is loaded.</summary>
        internal bool keptOnLoad;

        /// <summary>
        /// A prefab as Resources.Load gives it: an asset outside every scene, never active in the
        /// hierarchy (so its components get no messages and no lookup finds them) until Instantiate
        /// copies it into the scene.
        /// </summary>
        internal readonly bool isAsset;

        /// <summary>
        /// An object that a GameObject field was filled with stands for scene or prefab data that is
        /// not here (often a prefab to instantiate): a component that the game asks of it, or of a copy
        /// of it, is added then, filled like the others.
        /// </summary>
        internal bool standsForData;

        /// <summary>
        /// An object the stand-in built as scene or prefab data: the engine's own components that the
        /// game asks of it (a Canvas, a CanvasGroup) are part of that data, so they are added then too.
        /// </summary>
        internal bool builtFromData;

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// Every object gets a RectTransform (the game's objects are mostly UI, and the game casts
        /// transforms of UI objects to RectTransform) unless asked otherwise.
        /// </summary>
        internal GameObject(string name, bool rectTransform) : this(name, rectTransform, false)
        {
        }

        /// <summary>An asset object (a prefab or a part of one) is not registered with the engine.</summary>
        internal GameObject(string name, bool rectTransform, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownTransform = rectTransform ? new RectTransform() : new Transform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            if (!asset)
            {
                Engine.Register(this);
            }
        }

        internal List<Component> ComponentList
        {
            get { return components; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        internal string tag { get; set; } = "Untagged";

        internal int layer { get; set; }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeFlag || isAsset)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        [Obsolete("Use SetActive and activeSelf")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            ActiveInHierarchyChanged(wasActive);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable through the subtree after its active state moved.</summary>
        internal void ActiveInHierarchyChanged(bool wasActive)
        {
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive)
            {
                return;
            }
            if (nowActive)
            {
                Activate(true);
            }
            else
            {
                Deactivate(true);
            }
        }

        /// <summary>Children whose own flag is off were inactive before and stay so.</summary>
        private void Activate(bool changedHere)
        {
            if (destroyed || (!changedHere && !activeFlag))
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                component.OnGameObjectActivated();
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.Activate(false);
            }
        }

        private void Deactivate(bool changedHere)
        {
            if (destroyed || (!changedHere && !activeFlag))
            {
                return;
            }
            foreach (Component component in components.ToArray())
            {
                component.OnGameObjectDeactivated();
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.Deactivate(false);
            }
        }

        /// <summary>Used while copying: sets the flag without sending messages.</summary>
        internal void SetActiveFlagOnly(bool value)
        {
            activeFlag = value;
        }

        /// <summary>Sends Awake/OnEnable to a freshly built tree (a copy, a scene), once it is complete and placed.</summary>
        internal void ActivateNewTree()
        {
            if (activeInHierarchy)
            {
                Activate(true);
            }
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component component = AddComponentWithoutMessages(componentType);
            if (activeInHierarchy)
            {
                component.OnGameObjectActivated();
            }
            return component;
        }

        /// <summary>Creates and attaches a component (and the ones it requires) without sending messages.</summary>
        internal Component AddComponentWithoutMessages(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("Cannot add a component of type " + componentType);
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ownTransform;
            }
            foreach (RequireComponent requirement in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in requirement.Types)
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponentWithoutMessages(required);
                    }
                }
            }
            Component component = Engine.CreateComponent(componentType, this);
            components.Add(component);
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)(GetComponent(typeof(T)) ?? AddForData(typeof(T)));
        }

        private Component AddForData(Type type)
        {
            if (!(standsForData || (builtFromData && SceneData.IsEngineType(type))) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                return null;
            }
            int oldComponents = components.Count;
            int oldChildren = ownTransform.childCount;
            Component added = SceneData.AddFilled(this, type);
            if (activeInHierarchy)
            {
                foreach (Component component in components.GetRange(oldComponents, components.Count - oldComponents))
                {
                    component.OnGameObjectActivated();
                }
                for (int i = oldChildren; i < ownTransform.childCount; i++)
                {
                    ownTransform.GetChild(i).gameObject.Activate(false);
                }
            }
            return added;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>Finds a component by its type's name (with or without namespace).</summary>
        public Component GetComponent(string type)
        {
            foreach (Component component in components)
            {
                for (Type t = component.GetType(); t != null; t = t.BaseType)
                {
                    if (!component.destroyed && (t.Name == type || t.FullName == type))
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        internal T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T)
                {
                    result.Add((T)(object)component);
                }
            }
            return result.ToArray();
        }

        internal T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy))
            {
                return;
            }
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T)
                {
                    result.Add((T)(object)component);
                }
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.CollectInChildren(result, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // ---- Destruction ----

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            for (int i = ownTransform.childCount - 1; i >= 0; i--)
            {
                ownTransform.GetChild(i).gameObject.DestroyNow();
            }
            foreach (Component component in components.ToArray())
            {
                component.SendDestroyMessages(wasActive);
            }
            ownTransform.Detach();
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            destroyed = true;
            Engine.Unregister(this);
        }
    }
}
