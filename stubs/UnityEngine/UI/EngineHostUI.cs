// Stand-in for the Unity engine: the host acting as a user on the UI (click, type, drag a scroll
// view) and reading back what the UI produced (a graphic's last mesh, its cross-fade tint).
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // A left click on target: the click goes to the nearest object at or above target that has
        // an enabled IPointerClickHandler; its selectables go through pressed and back first. Nothing
        // happens (false) when target is inactive, a canvas group above blocks raycasts, or the
        // scene's event systems are all disabled.
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !EventSystem.InputAllowed()) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            GameObject handlerObject = null;
            for (Transform t = target.transform; t != null && handlerObject == null; t = t.parent)
                foreach (IPointerClickHandler h in t.GetComponents<IPointerClickHandler>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) { handlerObject = t.gameObject; break; }
            if (handlerObject == null) return false;

            PointerEventData data = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                pointerId = -1,
                position = ScreenCenter(target.transform as RectTransform)
            };
            foreach (Selectable s in handlerObject.GetComponents<Selectable>()) s.HostPointer(true);
            foreach (Selectable s in handlerObject.GetComponents<Selectable>()) s.HostPointer(false);
            foreach (IPointerClickHandler h in handlerObject.GetComponents<IPointerClickHandler>())
                if (!(h is Behaviour b) || b.isActiveAndEnabled) h.OnPointerClick(data);
            return true;
        }

        // Types into a field as a user would: focus, the whole text at once (onValueChanged), then
        // the end of the edit (onEndEdit). False when the field cannot be edited.
        public static bool Type(InputField field, string text)
        {
            if (field == null || !field.IsActive() || !field.IsInteractable() || !EventSystem.InputAllowed()) return false;
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            return true;
        }

        // Drags a scroll view's content by delta screen pixels (begin, drag, end); the content follows
        // the pointer, so a positive y shows what lies below. onValueChanged follows in LateUpdate.
        public static bool Drag(ScrollRect scrollRect, Vector2 delta)
        {
            if (scrollRect == null || !scrollRect.IsActive() || !EventSystem.InputAllowed()) return false;
            PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, delta = delta };
            scrollRect.OnBeginDrag(data);
            scrollRect.OnDrag(data);
            scrollRect.OnEndDrag(data);
            return true;
        }

        // The vertices the graphic's last rebuild produced (local space of its rect).
        public static IReadOnlyList<UIVertex> GetVertices(Graphic graphic)
        {
            return graphic.m_LastVertices.AsReadOnly();
        }

        // The tint cross-fades gave the graphic (Unity keeps it in the CanvasRenderer); it is drawn
        // multiplied with graphic.color.
        public static Color GetCrossFadeColor(Graphic graphic)
        {
            return graphic.m_CrossFadeColor;
        }

        static Vector2 ScreenCenter(RectTransform rect)
        {
            if (rect == null) return Vector2.zero;
            Vector3 p = rect.TransformPoint(rect.rect.center);
            return new Vector2(p.x, p.y);
        }
    }
}
