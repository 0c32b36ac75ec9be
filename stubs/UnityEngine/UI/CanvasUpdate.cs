// Stand-in for the Unity engine: the canvas update. Elements queued for a layout or graphic rebuild
// during a frame are rebuilt once at its end (Engine.endOfFrame): layout stages first, then graphics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public static class CanvasUpdateRegistry
    {
        static readonly List<ICanvasElement> s_Layout = new List<ICanvasElement>();
        static readonly List<ICanvasElement> s_Graphic = new List<ICanvasElement>();
        static readonly Action s_Update = PerformUpdate;
        static bool s_Updating, s_PerformingLayout, s_PerformingGraphics;

        // Requests made while the layout stages run are dropped, as in Unity: the layout in
        // progress already covers them.
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (element == null || s_PerformingLayout || s_Layout.Contains(element)) return false;
            s_Layout.Add(element);
            Schedule();
            return true;
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            TryRegisterCanvasElementForLayoutRebuild(element);
        }

        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            if (element == null || s_Graphic.Contains(element)) return;
            s_Graphic.Add(element);
            Schedule();
        }

        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            if (s_PerformingLayout || s_PerformingGraphics) return;
            s_Layout.Remove(element);
            s_Graphic.Remove(element);
        }

        public static bool IsRebuildingLayout() { return s_PerformingLayout; }

        static void Schedule()
        {
            if (!s_Updating && !Engine.endOfFrame.Contains(s_Update)) Engine.endOfFrame.Add(s_Update);
        }

        static bool Valid(ICanvasElement e)
        {
            return e != null && !e.IsDestroyed() && !(e is Object o && o == null);
        }

        static int Depth(ICanvasElement e)
        {
            int d = 0;
            for (Transform t = e.transform; t != null; t = t.parent) d++;
            return d;
        }

        // Runs now what is queued; the engine calls it once at the end of each frame.
        internal static void PerformUpdate()
        {
            s_Updating = true;
            try
            {
                List<ICanvasElement> layout = s_Layout.Where(Valid).OrderBy(Depth).ToList();
                s_Layout.Clear();
                s_PerformingLayout = true;
                for (int u = (int)CanvasUpdate.Prelayout; u <= (int)CanvasUpdate.PostLayout; u++)
                    foreach (ICanvasElement e in layout)
                        if (Valid(e)) e.Rebuild((CanvasUpdate)u);
                foreach (ICanvasElement e in layout)
                    if (Valid(e)) e.LayoutComplete();
                s_PerformingLayout = false;

                List<ICanvasElement> graphics = s_Graphic.Where(Valid).ToList();
                s_Graphic.Clear();
                s_PerformingGraphics = true;
                for (int u = (int)CanvasUpdate.PreRender; u < (int)CanvasUpdate.MaxUpdateValue; u++)
                    foreach (ICanvasElement e in graphics)
                        if (Valid(e)) e.Rebuild((CanvasUpdate)u);
                foreach (ICanvasElement e in graphics)
                    if (Valid(e)) e.GraphicUpdateComplete();
            }
            finally
            {
                s_PerformingLayout = s_PerformingGraphics = s_Updating = false;
            }
            if (s_Layout.Count > 0 || s_Graphic.Count > 0) Schedule();
        }
    }
}
