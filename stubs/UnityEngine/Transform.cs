// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// Transform hierarchy and RectTransform (every GameObject's transform is a RectTransform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
        public Quaternion localRotation { get { return lrot; } set { lrot = value.Normalized(); } }
        public Vector3 localScale { get { return lscale; } set { lscale = value; } }
        internal Vector3 lossyScale { get { return parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); } }

        public Vector3 position
        {
            get { return parentT == null ? lpos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lpos); }
            set { lpos = parentT == null ? value : Vector3.Unscale(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lrot : parentT.rotation * lrot; }
            set { lrot = (parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value).Normalized(); }
        }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Reparent(parent, worldPositionStays);
            Engine.RefreshActive(go);
        }
        internal void Reparent(Transform parent, bool worldPositionStays)
        {
            for (Transform p = parent; p != null; p = p.parentT)
                if (p == this) throw new InvalidOperationException("Cannot parent a transform to itself or its child.");
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = parent;
            if (parent != null) parent.children.Add(this);
            if (!worldPositionStays) return;
            position = wp;
            rotation = wr;
            lscale = parent == null ? ws : Vector3.Unscale(ws, parent.lossyScale);
        }

        // Self space, as Unity's defaults.
        public void Translate(Vector3 translation) { position = position + rotation * translation; }
        public void Rotate(Vector3 eulers) { lrot = (lrot * Quaternion.Euler(eulers.x, eulers.y, eulers.z)).Normalized(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// rect is always centred on the pivot and sized by sizeDelta here; in Unity it follows the
        /// pivot and the anchors, and equals sizeDelta only when the anchors coincide.
        /// </summary>
        public Rect rect { get { return new Rect { x = -sizeDelta.x / 2, y = -sizeDelta.y / 2, width = sizeDelta.x, height = sizeDelta.y }; } }
    }
}
