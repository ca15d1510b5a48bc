// Stand-in for UnityEngine's Transform and RectTransform (the engine is not on this machine): the
// object tree (parent, children, sibling order, Find), local position/scale/rotation and the UI
// rectangle (sizeDelta, anchors, pivot, rect).
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and ignores any rotation, which Unity takes into
            // account.
            get { return ReferenceEquals(m_parent, null) ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // Ignores localEulerAngles on every parent, unlike Unity, whose world position turns
            // with the parent's rotation.
            get { return ReferenceEquals(m_parent, null) ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
            set
            {
                if (ReferenceEquals(m_parent, null)) { localPosition = value; return; }
                var s = m_parent.lossyScale;
                var d = value - m_parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Transform parent { get { return m_parent; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var pos = position;
            var scale = lossyScale;
            World.Reparent(go, parent);
            if (worldPositionStays && !ReferenceEquals(parent, null))
            {
                position = pos;
                var s = parent.lossyScale;
                localScale = new Vector3(s.x == 0 ? 0 : scale.x / s.x, s.y == 0 ? 0 : scale.y / s.y, s.z == 0 ? 0 : scale.z / s.z);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child by name. Below an object a scene holds, a missing child is made.</summary>
        public Transform Find(string n)
        {
            // Compares whole names only, so a path such as "a/b" is not walked down as Unity walks
            // it.
            foreach (var c in children)
                if (!c.go.destroyed && c.go.m_name == n) return c;
            if (!go.sceneAuthored) return null;
            var made = World.MakePlaceholder(n, go.sceneData, this);
            made.used = true;
            return made.m_transform;
        }

        void SetSiblingIndex(int index)
        {
            if (!ReferenceEquals(m_parent, null)) Move(m_parent.children, this, index);
            else if (go.sceneData != null) Move(go.sceneData.roots, go, index);
        }

        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Mathf.Clamp(index, 0, list.Count), item);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_sizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set
            {
                if (m_sizeDelta == value) return;
                m_sizeDelta = value;
                if (!ReferenceEquals(go, null)) go.SendMessage("OnRectTransformDimensionsChange");
            }
        }

        internal void SetSizeRaw(Vector2 v) { m_sizeDelta = v; }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = m_parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
                var size = m_sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentSize);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
