// Stand-in for the Unity engine's UnityEngine.Object (not the real engine): the base of every engine
// object, with a "destroyed" flag that makes a destroyed object compare equal to null (fake null),
// Instantiate (a copy with new components of the same types and copies of their fields), Destroy
// (at the end of the frame), DontDestroyOnLoad and the FindObject(s)OfType lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;

        private readonly int instanceId;

        private string objectName = string.Empty;

        internal bool destroyed;

        public Object()
        {
            instanceId = nextInstanceId++;
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? string.Empty; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>True when the reference is null or the object was destroyed.</summary>
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        // ---- Destroy ----

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, 0f);
        }

        /// <summary>Carries out a destruction; GameObject and Component add their own clean-up.</summary>
        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject originalObject = original as GameObject;
            if (originalObject != null)
            {
                return ObjectCloner.CloneGameObject(originalObject, null);
            }
            Component originalComponent = original as Component;
            if (originalComponent != null)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                GameObject cloneObject = ObjectCloner.CloneGameObject(originalComponent.gameObject, map);
                return map[originalComponent];
            }
            return ObjectCloner.CloneAsset(original);
        }

        // ---- Finding ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object found in Engine.FindObjects(typeof(T), false))
            {
                return (T)found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object found in Engine.FindObjects(typeof(T), false))
            {
                result.Add((T)found);
            }
            return result.ToArray();
        }

    }

    /// <summary>Copies game objects, their hierarchy and their components' fields.</summary>
    internal static class ObjectCloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The copy stands at the root of the scene, like the engine's Instantiate without a parent.</summary>
        public static GameObject CloneGameObject(GameObject original, Dictionary<Object, Object> map)
        {
            if (map == null)
            {
                map = new Dictionary<Object, Object>();
            }
            GameObject clone = CreateCopies(original, null, map);
            clone.name = original.name + "(Clone)";
            CopyFields(original, map);
            clone.ActivateNewTree();
            return clone;
        }

        public static Object CloneAsset(Object original)
        {
            Object clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFieldValues(original, clone, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>Builds the object tree with new, not yet awoken components.</summary>
        private static GameObject CreateCopies(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform);
            copy.SetActiveFlagOnly(original.activeSelf);
            copy.standsForData = original.standsForData;
            copy.builtFromData = original.builtFromData;
            copy.tag = original.tag;
            copy.layer = original.layer;
            map[original] = copy;
            map[original.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.AttachTo(parent);
            }
            foreach (Component component in original.ComponentList)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component componentCopy = copy.AddComponentWithoutMessages(component.GetType());
                map[component] = componentCopy;
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                CreateCopies(original.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(GameObject original, Dictionary<Object, Object> map)
        {
            foreach (Component component in original.ComponentList)
            {
                Component copy = (Component)map[component];
                if (component is Transform)
                {
                    ((Transform)copy).CopyPlacementFrom((Transform)component);
                    continue;
                }
                CopyFieldValues(component, copy, map);
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                CopyFields(original.transform.GetChild(i).gameObject, map);
            }
        }

        /// <summary>
        /// Copies every field but the object model's own links. References to objects inside the copied
        /// tree point at their copies, other references are shared; arrays and lists are copied the same
        /// way; events start with no runtime listeners, as the copy has its own.
        /// </summary>
        private static void CopyFieldValues(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                if (type == typeof(Component) || type == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(type))
                {
                    // The object model's own links; a transform's placement is copied on its own.
                    continue;
                }
                // Every instance field is copied, public or private, serialized or not, whereas
                // Unity's Instantiate copies only serialized fields (public or marked
                // SerializeField, of types Unity can serialize) and leaves the others at the
                // values that construction and field initializers give.
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object asObject = value as Object;
            if (!ReferenceEquals(asObject, null))
            {
                Object mapped;
                if (map != null && map.TryGetValue(asObject, out mapped))
                {
                    return mapped;
                }
                return value;
            }
            if (value is Events.UnityEventBase)
            {
                // A new, empty event keeps none of the original's listeners, not even persistent
                // ones set up in the inspector, which Unity's Instantiate copies along with the
                // other serialized data.
                return Activator.CreateInstance(value.GetType(), true);
            }
            Array array = value as Array;
            if (array != null)
            {
                Array arrayCopy = (Array)array.Clone();
                for (int i = 0; i < arrayCopy.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList list = (System.Collections.IList)value;
                System.Collections.IList listCopy = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map));
                }
                return listCopy;
            }
            // Instances of plain classes, dictionaries and other such values fall through to here
            // and are shared with the original, whereas Unity gives the copy its own instance of a
            // serializable plain class held in a serialized field.
            return value;
        }
    }
}
