/*
 * A scroll view that also fits its content rect to the content's own minimum or preferred size on
 * each axis, as a ContentSizeFitter would. On each axis the scroll view's own layout runs first
 * and the content is fitted after it. The horizontal pass also clears every driven property, so
 * the vertical pass has to follow it. The view can also fade in a fading vertical scrollbar when
 * scrolled.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// A variant of ScrollRect that resizes its content based on the content's layout size.
    /// </summary>
    public class ScrollRectResizeContent : ScrollRect
    {
        [SerializeField]
        protected ContentSizeFitter.FitMode m_HorizontalFit;
        [SerializeField]
        protected ContentSizeFitter.FitMode m_VerticalFit;
        /// <summary>
        /// Read only in Awake, so changing it later neither adds nor removes the fade listener.
        /// </summary>
        [SerializeField]
        protected bool m_UseFader = false;

        public ContentSizeFitter.FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_HorizontalFit, value)) SetDirty(); }
        }

        public ContentSizeFitter.FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_VerticalFit, value)) SetDirty(); }
        }

        public bool useFader
        {
            get { return m_UseFader; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_UseFader, value)) SetDirty(); }
        }

        private DrivenRectTransformTracker m_Tracker;

        [NonSerialized]
        private RectTransform m_Rect;
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_UseFader)
            {
                // On each change of scroll position, calls FadeInAndStartTimer, but only when the
                // vertical scrollbar is a FadingScrollbar.
                onValueChanged.AddListener(delegate
                    {
                        if(verticalScrollbar && verticalScrollbar is FadingScrollbar)
                        {
                            (verticalScrollbar as FadingScrollbar).FadeInAndStartTimer();
                        }
                    });
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            // Clearing the tracker frees the content's size, and the rebuild lets other layout
            // take it over.
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        /// <summary>
        /// Children added to or removed from this object can change the content layout, so a
        /// rebuild is queued.
        /// </summary>
        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        private void HandleFittingAlongAxis(int axis)
        {
            ContentSizeFitter.FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
            if (fitting == ContentSizeFitter.FitMode.Unconstrained)
            {
                return;
            }

            // Only the content's size on the fitted axis is driven; its position stays under the
            // scroll view's control.
            m_Tracker.Add(this, content, (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY));

            // Set size to min or preferred size
            if (fitting == ContentSizeFitter.FitMode.MinSize)
                content.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetMinSize(content, axis));
            else
                content.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(content, axis));
        }

        public override void SetLayoutHorizontal()
        {
            m_Tracker.Clear();
            base.SetLayoutHorizontal();
            HandleFittingAlongAxis(0);
        }

        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();
            HandleFittingAlongAxis(1);
        }
    }
}
