// Stand-in for UnityEngine's Transform and RectTransform: place, scale and turn of a GameObject, and its parent
// and ordered children (world position = parent's world position + local position).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 scale = Vector3.one;
        private Vector3 localEuler;
        private Quaternion storedRotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        /// <summary>
        /// World position is just the parent's world position plus localPosition. Unlike Unity,
        /// which applies both, this ignores the parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localEuler; }
            set { localEuler = Normalized(value); }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEuler : Normalized(parentTransform.eulerAngles + localEuler); }
            set { localEuler = Normalized(parentTransform == null ? value : value - parentTransform.eulerAngles); }
        }

        /// <summary>
        /// This is kept apart from the Euler angles, so setting eulerAngles or calling Rotate
        /// leaves it unchanged. In Unity they are one rotation.
        /// </summary>
        public Quaternion rotation
        {
            get { return storedRotation; }
            set { storedRotation = value; }
        }

        public void Rotate(Vector3 eulers)
        {
            localEulerAngles = localEuler + eulers;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
                return;
            Vector3 world = position;
            Vector3 worldEuler = eulerAngles;
            EngineHost.ChangeHierarchy(owner, () =>
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = parent;
                if (parent != null)
                    parent.children.Add(this);
            });
            // Only world position and angles are restored here. Scale stays as it was, unlike
            // Unity, which also changes local scale to keep the world scale.
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldEuler;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Walks the live list by index, as the engine does.
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }

        // Moves this transform's place and family onto a new transform of another kind (Transform -> RectTransform).
        internal Transform ReplaceWith(Transform next)
        {
            next.localPos = localPos;
            next.scale = scale;
            next.localEuler = localEuler;
            next.storedRotation = storedRotation;
            next.parentTransform = parentTransform;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = next;
            next.children.AddRange(children);
            foreach (Transform child in children)
                child.parentTransform = next;
            children.Clear();
            destroyed = true;
            return next;
        }

        // Copies place, scale and turn (not family) from another transform.
        internal void CopyPlace(Transform from)
        {
            localPos = from.localPos;
            scale = from.scale;
            localEuler = from.localEuler;
            storedRotation = from.storedRotation;
        }

        private static Vector3 Normalized(Vector3 e)
        {
            return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }

        private static float Wrap(float a)
        {
            a %= 360f;
            return a < 0f ? a + 360f : a;
        }
    }

    public class RectTransform : Transform
    {
    }
}
