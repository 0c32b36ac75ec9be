using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A row of a scrolling list, laid out by its target text's sizes.
    /// </summary>
    public class ScrollRectElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] protected Text target;

        public string text
        {
            get { return target.text; }
            set { target.text = value; }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return target.minWidth; } }
        public virtual float preferredWidth { get { return target.preferredWidth; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return target.minHeight; } }
        public virtual float preferredHeight { get { return target.preferredHeight; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 1; } }
    }
}
