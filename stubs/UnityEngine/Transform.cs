// Stand-in for UnityEngine.Transform and RectTransform (the Unity engine is not rebuilt): a
// hierarchy of local poses; world position, rotation and scale are composed through the
// parents, and re-parenting keeps the world pose unless told otherwise. No layout is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentValue;
        [NonSerialized] public Vector3 localPosition;
        [NonSerialized] public Quaternion localRotation = Quaternion.identity;
        [NonSerialized] public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            // Only direct children are searched, and the name is compared whole; Unity's
            // Transform.Find also follows a path such as "a/b" down through the children.
            return children.Find(c => c.name == name);
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            bool was = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                var p = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(Divide(scale.x, p.x), Divide(scale.y, p.y), Divide(scale.z, p.z));
            }
            if (was && !gameObject.activeInHierarchy)
                gameObject.Deactivate();
            else if (!was && gameObject.activeInHierarchy)
                gameObject.Activate();
        }

        static float Divide(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var s = lossyScale;
            var p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(p.x, s.x), Divide(p.y, s.y), Divide(p.z, s.z));
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null)
                return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public sealed class RectTransform : Transform
    {
        [NonSerialized] public Vector2 sizeDelta;
    }
}
