// Part of the Unity engine stand-in (not the real engine): what the scene and prefab files would hold.
// There are none, so when the stand-in creates a component for a scene root or a prefab, every
// [SerializeField] or public field of it that is still null is filled: a component type gets a child
// object named after the field carrying a new component of that type, filled the same way (a type that
// already stands on the path up to the root is reused, which ends cycles); a GameObject field gets an
// empty child named after the field (a component later asked of it is added then, see
// GameObject.standsForData); sprites, textures, materials and fonts get a blank placeholder;
// arrays and lists stay empty; an abstract component type gets one of the game's concrete kinds of it,
// interfaces stay null; values keep their C# defaults.
// Nothing is woken here: the caller sends Awake/OnEnable once the tree is complete.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneData
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Adds a component (and those it requires) to a new object and fills their fields.</summary>
        public static Component AddFilled(GameObject owner, Type componentType)
        {
            Component component = owner.AddComponentWithoutMessages(componentType);
            foreach (Component added in owner.ComponentList.ToArray())
            {
                if (!(added is Transform))
                {
                    Fill(added);
                }
            }
            return component;
        }

        private static void Fill(Component component)
        {
            for (Type type = component.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(InstanceFields))
                {
                    if (!IsSerialized(field) || field.GetValue(component) != null)
                    {
                        continue;
                    }
                    object value = MakeValue(Concrete(field.FieldType, component.GetType()), field.Name, component.gameObject);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }
        }

        /// <summary>
        /// An abstract component type stands for one of the game's concrete kinds of it: the one whose
        /// name starts most like the owner's (a SoftCurrencyBar's TopBarCurrency is a SoftCurrency),
        /// else the first by name.
        /// </summary>
        private static Type Concrete(Type type, Type ownerType)
        {
            if (!type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                return type;
            }
            Type best = type;
            int bestShared = -1;
            foreach (Type candidate in type.Assembly.GetTypes())
            {
                if (candidate.IsAbstract || candidate.ContainsGenericParameters || !type.IsAssignableFrom(candidate))
                {
                    continue;
                }
                int shared = 0;
                while (shared < candidate.Name.Length && shared < ownerType.Name.Length && candidate.Name[shared] == ownerType.Name[shared])
                {
                    shared++;
                }
                if (shared > bestShared || (shared == bestShared && string.CompareOrdinal(candidate.Name, best.Name) < 0))
                {
                    best = candidate;
                    bestShared = shared;
                }
            }
            return best;
        }

        private static bool IsEngineBase(Type type)
        {
            return type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component) || type == typeof(Object);
        }

        /// <summary>What the engine serializes: public or [SerializeField], neither static, readonly nor [NonSerialized].</summary>
        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object MakeValue(Type type, string fieldName, GameObject owner)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject))
            {
                GameObject data = NewChild(owner, fieldName);
                data.standsForData = true;
                return data;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return MakeComponent(type, fieldName, owner);
            }
            return Placeholder(type, fieldName);
        }

        private static Component MakeComponent(Type type, string fieldName, GameObject owner)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // Every object has its own transform: the child named after the field is the one meant.
                return NewChild(owner, fieldName).transform;
            }
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                Component onPath = t.gameObject.GetComponent(type);
                if (onPath != null)
                {
                    return onPath;
                }
            }
            GameObject child = NewChild(owner, fieldName);
            return AddFilled(child, type);
        }

        private static GameObject NewChild(GameObject owner, string fieldName)
        {
            GameObject child = new GameObject(fieldName, true, owner.isAsset);
            child.transform.AttachTo(owner.transform);
            return child;
        }

        /// <summary>A blank asset of an art type (sprite, texture, material, font); null for any other type.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object asset = null;
            if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("UI/Default"));
            }
            else if (type == typeof(Font))
            {
                asset = new Font();
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }
    }
}
