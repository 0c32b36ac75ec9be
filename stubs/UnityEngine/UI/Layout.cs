// Stand-in for the Unity engine: the layout interfaces, LayoutUtility (layout sizes of an object) and
// LayoutRebuilder (a marked layout root is laid out in the canvas update at the end of the frame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        // Preferred is at least min.
        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement source;
            return GetLayoutProperty(rect, property, defaultValue, out source);
        }

        // Among the enabled layout elements of the object that do not ignore layout, those with the
        // highest layoutPriority decide; among them the largest value wins. Negative values are unset.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null) return 0;
            float value = defaultValue;
            int best = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                if (e is ILayoutIgnorer ig && ig.ignoreLayout) continue;
                int priority = e.layoutPriority;
                if (priority < best) continue;
                float v = property(e);
                if (v < 0) continue;
                if (priority > best || v > value)
                {
                    value = v;
                    best = priority;
                    source = e;
                }
            }
            return value;
        }
    }

    public class LayoutRebuilder : ICanvasElement
    {
        private readonly RectTransform m_ToRebuild;

        private LayoutRebuilder(RectTransform root) { m_ToRebuild = root; }

        public Transform transform { get { return m_ToRebuild; } }

        public bool IsDestroyed() { return m_ToRebuild == null; }

        public void LayoutComplete() { }

        public void GraphicUpdateComplete() { }

        public void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.Layout) RebuildNow(m_ToRebuild);
        }

        public override bool Equals(object obj) { return obj is LayoutRebuilder r && ReferenceEquals(r.m_ToRebuild, m_ToRebuild); }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(m_ToRebuild); }

        public override string ToString() { return "(Layout Rebuilder for) " + m_ToRebuild; }

        // Queues the layout root above rect for the end of the frame: walk up while the parent has an
        // active layout group; a rect that is its own root must have a layout controller.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            RectTransform root = rect;
            for (RectTransform p = rect.parent as RectTransform; p != null && HasActive<ILayoutGroup>(p); p = p.parent as RectTransform)
                root = p;
            if (root == rect && !HasActive<ILayoutController>(rect)) return;
            CanvasUpdateRegistry.TryRegisterCanvasElementForLayoutRebuild(new LayoutRebuilder(root));
        }

        static bool HasActive<T>(RectTransform rect) where T : class
        {
            foreach (T c in rect.GetComponents<T>())
                if (!(c is Behaviour b) || b.isActiveAndEnabled) return true;
            return false;
        }

        static IEnumerable<T> Enabled<T>(RectTransform rect) where T : class
        {
            return rect.GetComponents<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled);
        }

        // Over the root's active subtree: horizontal sizes bottom-up, then horizontal placement
        // top-down; then the same for vertical.
        static void RebuildNow(RectTransform root)
        {
            if (root == null || !root.gameObject.activeInHierarchy) return;
            Calculate(root, 0);
            Control(root, 0);
            Calculate(root, 1);
            Control(root, 1);
        }

        static void Calculate(RectTransform rect, int axis)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy) return;
            // This visits every active child even where this object has no enabled layout element
            // or layout group. Unity skips the subtree at such an object.
            foreach (Transform child in rect)
                if (child is RectTransform rt) Calculate(rt, axis);
            foreach (ILayoutElement e in Enabled<ILayoutElement>(rect).ToArray())
            {
                if (axis == 0) e.CalculateLayoutInputHorizontal();
                else e.CalculateLayoutInputVertical();
            }
        }

        // On each object its self controllers size it first, then its groups place its children.
        static void Control(RectTransform rect, int axis)
        {
            if (rect == null || !rect.gameObject.activeInHierarchy) return;
            ILayoutController[] controllers = Enabled<ILayoutController>(rect).ToArray();
            foreach (ILayoutController c in controllers.Where(c => c is ILayoutSelfController).Concat(controllers.Where(c => !(c is ILayoutSelfController))))
            {
                if (axis == 0) c.SetLayoutHorizontal();
                else c.SetLayoutVertical();
            }
            // This likewise descends even when this object has no enabled controller. Unity stops
            // there and leaves deeper controllers to be laid out from their own roots.
            foreach (Transform child in rect)
                if (child is RectTransform rt) Control(rt, axis);
        }
    }
}

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right, m_Top, m_Bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }

        public override string ToString() { return "RectOffset (l:" + m_Left + " r:" + m_Right + " t:" + m_Top + " b:" + m_Bottom + ")"; }
    }
}
