// Stand-in for UnityEngine's GameObject: a named, tagged object in the scene with a Transform and components,
// that can be switched on and off.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keptOnLoad;
        private string objectTag = "Untagged";
        private Transform objectTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            objectTransform = (Transform)Attach(typeof(Transform));
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return objectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return objectTag; }
            // Any string is accepted here, whereas Unity throws a UnityException when the tag is
            // not defined in the project's tag list.
            set { objectTag = value; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = objectTransform; t != null; t = t.parentTransform)
                    if (!t.owner.activeFlag)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
                return;
            EngineHost.ChangeHierarchy(this, () => activeFlag = value);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        /// <summary>
        /// Unlike Unity's default, which skips inactive objects, this walk from the object up
        /// through its parents also returns components found on inactive ones.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = objectTransform; t != null; t = t.parentTransform)
            {
                T c = t.owner.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.requiredComponent) == null)
                    AddComponent(req.requiredComponent);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(objectTransform))
                    return null;
                objectTransform = objectTransform.ReplaceWith((Transform)Attach(type));
                return objectTransform;
            }
            Component c = Attach(type);
            EngineHost.ComponentAdded(c);
            return c;
        }

        // Creates and attaches a component without sending it any message.
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            if (c is Transform && objectTransform != null)
                components[0] = c;
            else
                components.Add(c);
            return c;
        }

        public void SendMessage(string methodName)
        {
            // As in the engine, an inactive object gets no messages.
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && EngineHost.Send(mb, methodName, null))
                    received = true;
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>
        /// An undefined tag simply matches nothing in this stub and gives null, where Unity throws
        /// a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.objectTag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>
        /// As above, an undefined tag gives an empty array here instead of Unity's exception.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.objectTag == tag && go.activeInHierarchy)
                    found.Add(go);
            return found.ToArray();
        }
    }
}
