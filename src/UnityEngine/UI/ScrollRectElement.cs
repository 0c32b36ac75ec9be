using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A row of a scrolling list, laid out by its target text's sizes plus the room the row keeps
    /// around the text on each axis where the text stretches across the row.
    /// </summary>
    public class ScrollRectElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] protected Text target;

        public string text
        {
            get { return target.text; }
            set { target.text = value; }
        }

        private float Margin(int axis)
        {
            RectTransform t = target.rectTransform;
            return t != transform && t.anchorMax[axis] - t.anchorMin[axis] == 1 ? -t.sizeDelta[axis] : 0;
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return target.minWidth + Margin(0); } }
        public virtual float preferredWidth { get { return target.preferredWidth + Margin(0); } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return target.minHeight + Margin(1); } }
        public virtual float preferredHeight { get { return target.preferredHeight + Margin(1); } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 1; } }
    }
}
