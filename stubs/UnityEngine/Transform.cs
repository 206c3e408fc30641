// Stand-in for Unity's Transform and RectTransform: hierarchy and local/world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Transform p;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();

        public Transform parent => p;
        public Transform root => p == null ? this : p.root;

        internal void Attach(Transform np) { p?.kids.Remove(this); p = np; np?.kids.Add(this); }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == p) return;
            Vector3 wp = position, ws = lossyScale;
            var wr = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = parent == null ? ws : Div(ws, parent.lossyScale);
            }
            Engine.Refresh(gameObject);
        }

        public Vector3 position
        {
            get => p == null ? localPosition : p.TransformPoint(localPosition);
            set => localPosition = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? localRotation : p.rotation * localRotation;
            set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 v)
        {
            var w = localPosition + localRotation * Vector3.Scale(localScale, v);
            return p == null ? w : p.TransformPoint(w);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p != null) v = p.InverseTransformPoint(v);
            return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        static float D(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Read and written as the local x and y alone; Unity measures anchoredPosition from the
        /// anchors, which this stub does not have.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
