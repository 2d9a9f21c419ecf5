// The engine's Instantiate: a deep copy of a GameObject (children and components), serialized field values copied
// (public or [SerializeField]; every field for the stand-in's own components), references into the copied tree
// pointed at the copies, [Serializable] values, arrays and lists copied, UnityEvents fresh without listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)New(original.GetType());
                CopyFields(original, asset, map, 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = CopyObject(source, map, pairs);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent == null && !placed)
                t.localPosition = source.transform.position;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            foreach (Component[] pair in pairs)
            {
                CopyFields(pair[0], pair[1], map, 0);
                if (pair[0] is Behaviour b)
                    ((Behaviour)pair[1]).isEnabled = b.isEnabled;
            }
            foreach (Component[] pair in pairs)
                EngineHost.Track(pair[1]);
            foreach (Component[] pair in pairs)
                EngineHost.Wake(pair[1]);
            return (Object)map[original];
        }

        private static GameObject CopyObject(GameObject source, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject copy = new GameObject(source.name);
            if (source.transform.GetType() != typeof(Transform))
                copy.AddComponent(source.transform.GetType());
            copy.activeFlag = source.activeFlag;
            copy.tag = source.tag;
            copy.transform.CopyPlace(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component componentCopy = copy.Attach(c.GetType());
                    map[c] = componentCopy;
                    pairs.Add(new[] { c, componentCopy });
                }
            foreach (Transform child in source.transform.children)
            {
                Transform childCopy = CopyObject(child.owner, map, pairs).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); !IsCore(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || (!standIn && !f.IsPublic && !f.IsDefined(typeof(SerializeField))))
                        continue;
                    // Unity keeps the listeners set in the inspector, but the copy here gets a new
                    // event with no listeners at all. If the copy's own constructor already made
                    // an event, that one is kept as it is.
                    if (IsEvent(f.FieldType))
                    {
                        object e = f.GetValue(from);
                        if (e != null && f.GetValue(to) == null)
                            f.SetValue(to, New(e.GetType()));
                    }
                    else if (Copyable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null value stays null, also for a field of a [Serializable] class type. Unity's
            // serializer would instead give the copy a new instance of that class.
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (depth >= 10)
                return null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (IsEvent(type))
                return New(type);
            object instance = New(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        /// Field types the engine's serializer keeps.
        private static bool Copyable(Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && Copyable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Copyable(type.GetGenericArguments()[0]);
            return type.IsClass && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && !(type.Namespace ?? "").StartsWith("System");
        }

        private static bool IsEvent(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events")
                    return true;
            return false;
        }

        private static bool IsCore(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        private static object New(Type type)
        {
            return type.GetConstructor(FieldFlags & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
