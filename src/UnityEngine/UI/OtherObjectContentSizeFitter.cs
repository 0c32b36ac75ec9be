/*
 * Sizes its own rect to another rect's minimum or preferred layout size plus a per-axis offset,
 * using the inherited fit mode chosen for each axis. The horizontal pass clears the driven
 * properties and the vertical pass adds to them, so both axes are registered again on each layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Resizes a RectTransform to fit the content of a target RectTransform.
    /// </summary>
    public class OtherObjectContentSizeFitter : ContentSizeFitter
    {
        [SerializeField]
        RectTransform target;

        /// <summary>
        /// Added after fitting: a target preferred height of 200 with y = 20 gives 220, and a
        /// negative value shrinks the result.
        /// </summary>
        [SerializeField]
        private Vector2 m_sizeDelta = new Vector2();
        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_sizeDelta, value)) SetDirty(); }
        }

        protected DrivenRectTransformTracker m_Tracker;

        public override void SetLayoutHorizontal()
        {
            m_Tracker.Clear();
            HandleSelfFittingAlongAxisCustom(0);
        }

        public override void SetLayoutVertical()
        {
            HandleSelfFittingAlongAxisCustom(1);
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            // Queues a rebuild so that other layout can take over this rect once it is no longer
            // driven.
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
            base.OnDisable();
        }
        protected virtual void HandleSelfFittingAlongAxisCustom(int axis)
        {
            FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
            // Unconstrained leaves that axis untouched and not driven.
            if (fitting == FitMode.Unconstrained)
            {
                return;
            }

            m_Tracker.Add(this, transform as RectTransform, (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY));

            // Set size to min or preferred size
            if (fitting == FitMode.MinSize)
                (transform as RectTransform).SetSizeWithCurrentAnchors((RectTransform.Axis)axis, (LayoutUtility.GetMinSize(target, axis)) + sizeDelta[axis]);
            else
                (transform as RectTransform).SetSizeWithCurrentAnchors((RectTransform.Axis)axis, (LayoutUtility.GetPreferredSize(target, axis)) + sizeDelta[axis]);
        }
    }
}
