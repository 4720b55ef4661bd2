// Stand-in for the Unity engine's UnityEngine.Transform and UnityEngine.RectTransform (not the real
// engine): the place of an object (local position, rotation and scale below its parent) and the
// hierarchy (parent, ordered children, sibling index); RectTransform adds the UI layout values
// (anchors, pivot, size) and computes its rect and anchored position from them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's Transform hierarchy. Each object keeps its local position, rotation
    /// and scale, a parent link and an ordered list of children. World position, rotation and scale
    /// are derived by walking up through the parents. RectTransform stores an anchored position
    /// instead of a local position, and derives its local position and rect from its anchors, pivot
    /// and sizeDelta and from its parent's rect.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;

        private readonly List<Transform> children = new List<Transform>();

        private Vector3 localPositionValue = Vector3.zero;

        private Quaternion localRotationValue = Quaternion.identity;

        private Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        // ---- Hierarchy ----

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            gameObject.ActiveInHierarchyChanged(wasActive);
        }

        /// <summary>Used while copying: links under a parent without any message.</summary>
        internal void AttachTo(Transform p)
        {
            parentTransform = p;
            p.children.Add(this);
        }

        /// <summary>Used when the game object goes: leaves its parent.</summary>
        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        internal Transform Find(string n)
        {
            string[] parts = n.Split('/');
            Transform current = this;
            foreach (string part in parts)
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            // A root transform always reports 0 here, whereas the engine gives a root its index
            // among the scene's root objects.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // On a root transform this returns without moving anything, whereas the engine
            // reorders the scene's root objects.
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > siblings.Count)
            {
                index = siblings.Count;
            }
            siblings.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // ---- Placement ----

        public Vector3 localPosition
        {
            get { return StoredLocalPosition; }
            set { StoredLocalPosition = value; }
        }

        /// <summary>A RectTransform keeps its anchored position instead and derives this from it.</summary>
        internal virtual Vector3 StoredLocalPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        internal Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        internal Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get
            {
                return parentTransform == null ? StoredLocalPosition : parentTransform.TransformPoint(StoredLocalPosition);
            }
            set
            {
                StoredLocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            }
            set
            {
                localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
            }
        }

        internal Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get
            {
                return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotationValue * Vector3.Scale(localScaleValue, p) + StoredLocalPosition;
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (inParent - StoredLocalPosition);
            return new Vector3(Divide(unrotated.x, localScaleValue.x), Divide(unrotated.y, localScaleValue.y), Divide(unrotated.z, localScaleValue.z));
        }

        internal Vector3 TransformDirection(Vector3 d)
        {
            return rotation * d;
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        internal virtual void CopyPlacementFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);

        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);

        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        private Vector2 anchoredPositionValue = Vector2.zero;

        private float localZ;

        internal RectTransform()
        {
        }

        internal Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        internal Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        /// <summary>The rectangle in local space: its size follows the anchors and sizeDelta, its origin the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        /// <summary>The pivot's position relative to the anchors' reference point in the parent.</summary>
        public Vector2 anchoredPosition
        {
            get { return anchoredPositionValue; }
            set { anchoredPositionValue = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPositionValue.x, anchoredPositionValue.y, localZ); }
            set
            {
                anchoredPositionValue = new Vector2(value.x, value.y);
                localZ = value.z;
            }
        }

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta = sizeDeltaValue - offset;
                anchoredPosition = anchoredPosition + Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta = sizeDeltaValue + offset;
                anchoredPosition = anchoredPosition + Vector2.Scale(offset, pivotValue);
            }
        }

        private Vector2 Size
        {
            get
            {
                Vector2 parentSize = ParentRect.size;
                return sizeDeltaValue + Vector2.Scale(anchorMaxValue - anchorMinValue, parentSize);
            }
        }

        private Rect ParentRect
        {
            get
            {
                RectTransform parentRect = parent as RectTransform;
                return parentRect == null ? new Rect(0f, 0f, 0f, 0f) : parentRect.rect;
            }
        }

        /// <summary>Where, in the parent's space, an anchored position of zero puts the pivot.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 anchor = new Vector2(
                    Mathf.Lerp(anchorMinValue.x, anchorMaxValue.x, pivotValue.x),
                    Mathf.Lerp(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
                return parentRect.position + Vector2.Scale(anchor, parentRect.size);
            }
        }

        /// <summary>The local position is the anchors' reference point plus the anchored position.</summary>
        internal override Vector3 StoredLocalPosition
        {
            get
            {
                Vector2 reference = AnchorReference;
                return new Vector3(anchoredPositionValue.x + reference.x, anchoredPositionValue.y + reference.y, localZ);
            }
            set
            {
                Vector2 reference = AnchorReference;
                anchoredPositionValue = new Vector2(value.x - reference.x, value.y - reference.y);
                localZ = value.z;
            }
        }

        internal override void CopyPlacementFrom(Transform source)
        {
            base.CopyPlacementFrom(source);
            RectTransform rectSource = source as RectTransform;
            if (rectSource != null)
            {
                anchorMinValue = rectSource.anchorMinValue;
                anchorMaxValue = rectSource.anchorMaxValue;
                pivotValue = rectSource.pivotValue;
                sizeDeltaValue = rectSource.sizeDeltaValue;
                anchoredPositionValue = rectSource.anchoredPositionValue;
                localZ = rectSource.localZ;
            }
        }
    }
}
