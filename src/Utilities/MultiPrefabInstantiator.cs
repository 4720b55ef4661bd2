using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    /// <summary>
    /// Sibling of PrefabInstantiator that creates a new copy of the prefab on every call, for
    /// lists of rows, tabs and entries, and keeps track of the copies so they can be destroyed
    /// together.
    /// </summary>
    public class MultiPrefabInstantiator : PrefabInstantiatorBase
    {
        [SerializeField] private bool fitHeight;
        [SerializeField] private bool fitWidth;

        private readonly List<GameObject> instantiatedObjects = new List<GameObject>();

        /// <summary>
        /// The copies made so far, in creation order. Callers may remove a copy they destroy
        /// themselves.
        /// </summary>
        public List<GameObject> InstantiatedObjects {
            get { return instantiatedObjects; }
        }

        /// <summary>
        /// Creates a new copy under this object and returns its component of type T.
        /// </summary>
        public T InstantiateOneOfMany<T>()
        {
            var instance = Object.Instantiate(GetObjectToInstantiate());
            PrefabHelper.SetParent(instance, gameObject, fitHeight, fitWidth);
            instantiatedObjects.Add(instance);

            return instance.GetComponent<T>();
        }

        public void DestroyAllObjects()
        {
            foreach (var instance in instantiatedObjects)
            {
                // A copy already destroyed elsewhere compares equal to null.
                if (instance != null)
                {
                    Destroy(instance);
                }
            }
            instantiatedObjects.Clear();
        }
    }
}
