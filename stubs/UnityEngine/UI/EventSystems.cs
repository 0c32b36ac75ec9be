// Stand-in for the Unity engine: UIBehaviour, the EventSystem (pointer-over-UI test against the
// graphics' rects, screen-space overlay), the event data and the handler interfaces the project uses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }

        public bool IsDestroyed() { return this == null; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
            set
            {
                if (value == null) return;
                s_EventSystems.Remove(value);
                s_EventSystems.Insert(0, value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_EventSystems.Contains(this)) s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        // The touch with that finger id when there is one, else the mouse.
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 position = Input.mousePosition;
            foreach (Touch t in Input.touches)
                if (pointerId >= 0 && t.fingerId == pointerId) { position = t.position; break; }
            return RaycastAll(position).Count > 0;
        }

        // Raycast-target graphics under a screen point, topmost (last drawn) first.
        internal static List<Graphic> RaycastAll(Vector2 screenPosition)
        {
            Graphic.s_Enabled.RemoveAll(g => g == null);
            List<Graphic> hits = Graphic.s_Enabled.Where(g => g.IsRaycastHit(screenPosition)).ToList();
            hits.Sort((a, b) => CompareDrawOrder(b.transform, a.transform));
            return hits;
        }

        static int CompareDrawOrder(Transform a, Transform b)
        {
            List<int> pa = DrawPath(a), pb = DrawPath(b);
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
                if (pa[i] != pb[i]) return pa[i].CompareTo(pb[i]);
            return pa.Count.CompareTo(pb.Count);
        }

        static List<int> DrawPath(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        // False when the scene holds event systems and none is enabled: Unity then delivers no input.
        internal static bool InputAllowed()
        {
            if (current != null) return true;
            foreach (GameObject root in Engine.roots.ToArray())
                foreach (GameObject g in Engine.Descendants(root, false))
                    if (g.GetComponent<EventSystem>() != null) return false;
            return true;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}

namespace UnityEngine
{
    // Screen-space overlay convention: a point on the screen is the same point in the root canvas's
    // world space, so a rect contains it when its local point lies inside rect.
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
