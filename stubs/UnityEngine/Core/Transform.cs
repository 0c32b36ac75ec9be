// Stand-in for the Unity engine: Transform (hierarchy, sibling order, local and world TRS) and
// RectTransform (anchors, pivot, sizeDelta, anchoredPosition, rect computed from the parent's rect).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentInternal;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal void CopyHierarchyFrom(Transform old)
        {
            parentInternal = old.parentInternal;
            children = old.children;
            foreach (Transform c in children) c.parentInternal = this;
            if (parentInternal != null) parentInternal.children[parentInternal.children.IndexOf(old)] = this;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
        }

        public Transform parent
        {
            get { return parentInternal; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentInternal) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            Transform old = parentInternal;
            if (old != null) old.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentInternal = p;
            if (p != null) p.children.Add(this);
            else Engine.roots.Add(gameObject);
            // A RectTransform keeps its local anchor values and drops its world position here even
            // when worldPositionStays is true; Unity keeps a RectTransform's world position as
            // well, by adjusting its anchored position.
            if (worldPositionStays && !(this is RectTransform))
            {
                position = pos;
                rotation = rot;
            }
            Engine.ActivationChanged(gameObject, was);
            if (old != null) Engine.Send(old.gameObject, "OnTransformChildrenChanged");
            if (p != null) Engine.Send(p.gameObject, "OnTransformChildrenChanged");
            Engine.Send(gameObject, "OnTransformParentChanged");
            if (this is RectTransform rt) rt.DimensionsChanged();
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Transform root { get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }

        public int GetSiblingIndex()
        {
            return parentInternal != null ? parentInternal.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its order in this stub, unlike Unity, which also reorders root
            // objects within the scene.
            if (parentInternal == null) return;
            List<Transform> list = parentInternal.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            Engine.Send(parentInternal.gameObject, "OnTransformChildrenChanged");
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentInternal) if (t == p) return true;
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        internal virtual Vector3 LocalScaleForWorld { get { return m_LocalScale; } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = LocalScaleForWorld;
                return parentInternal == null ? s : Mul(parentInternal.lossyScale, s);
            }
        }

        public Quaternion rotation
        {
            get { return parentInternal == null ? m_LocalRotation : parentInternal.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentInternal == null ? localPosition : parentInternal.TransformPoint(localPosition); }
            set { localPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + m_LocalRotation * Mul(LocalScaleForWorld, p);
            return parentInternal == null ? local : parentInternal.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
            Vector3 s = LocalScaleForWorld;
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    }

    public enum DrivenTransformProperties
    {
        AnchoredPosition = 6,
        SizeDeltaX = 4096, SizeDeltaY = 8192, SizeDelta = 12288
    }

    // Records which RectTransform values a layout component drives; nothing is locked in the stand-in.
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties properties) { }
        public void Clear() { }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        [SerializeField] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] internal Vector2 m_AnchoredPosition;
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // The root canvas covers the screen: its size is the screen in canvas units and its pivot sits
        // at the screen's centre, scaled by the canvas scale factor.
        Canvas rootCanvas { get { return parentInternal == null && go != null ? go.GetComponent<Canvas>() : null; } }

        float canvasScale { get { Canvas c = rootCanvas; return c != null ? Mathf.Max(c.scaleFactor, 0.0001f) : 1f; } }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 old = rect.size; m_AnchorMin = value; Changed(old); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 old = rect.size; m_AnchorMax = value; Changed(old); } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector2 sizeDelta
        {
            // Any root object with a Canvas takes the screen size here, whatever its render mode;
            // in Unity a world-space canvas keeps its own size.
            get { return rootCanvas != null ? new Vector2(Screen.width, Screen.height) / canvasScale : m_SizeDelta; }
            set { Vector2 old = rect.size; m_SizeDelta = value; Changed(old); }
        }

        public Vector2 anchoredPosition
        {
            get { return rootCanvas != null ? new Vector2(Screen.width, Screen.height) / 2f : m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 d = value - offsetMin, old = rect.size;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
                Changed(old);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax, old = rect.size;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, pivot);
                Changed(old);
            }
        }

        Rect parentRect
        {
            get
            {
                RectTransform p = parentInternal as RectTransform;
                return p != null ? p.rect : new Rect(0, 0, 0, 0);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (rootCanvas == null)
                {
                    size += Vector2.Scale(parentRect.size, m_AnchorMax - m_AnchorMin);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        internal override Vector3 LocalScaleForWorld
        {
            get { return rootCanvas != null ? Vector3.one * canvasScale : m_LocalScale; }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (rootCanvas != null) return new Vector3(Screen.width / 2f, Screen.height / 2f, m_LocalPosition.z);
                Rect pr = parentRect;
                Vector2 anchorRef = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                Vector2 p = pr.min + Vector2.Scale(pr.size, anchorRef) + m_AnchoredPosition;
                return new Vector3(p.x, p.y, m_LocalPosition.z);
            }
            set
            {
                Vector3 cur = localPosition;
                m_AnchoredPosition += new Vector2(value.x - cur.x, value.y - cur.y);
                m_LocalPosition.z = value.z;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - parentRect.size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            Vector2 old = rect.size;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1 : 0;
            m_AnchorMin[axis] = anchor;
            m_AnchorMax[axis] = anchor;
            m_SizeDelta[axis] = size;
            m_AnchoredPosition[axis] = fromEnd ? -inset - size * (1 - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            Changed(old);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        void Changed(Vector2 oldSize) { if (rect.size != oldSize) DimensionsChanged(); }

        internal void DimensionsChanged()
        {
            if (go == null || !go.activeInHierarchy) return;
            Engine.Send(go, "OnRectTransformDimensionsChange");
            foreach (Transform c in children.ToArray())
                if (c is RectTransform rt) rt.DimensionsChanged();
        }
    }
}
