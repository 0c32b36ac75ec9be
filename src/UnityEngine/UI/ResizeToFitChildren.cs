/*
 * Drives a rect's height, never its width, to the sum of its active children's offsets and
 * heights, walking down the hierarchy to maxDepth levels. Enabling, changes to its own size and
 * property sets all mark it for rebuild. The vertical layout pass does the measuring.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class ResizeToFitChildren : UIBehaviour, ILayoutSelfController
    {
        /// <summary>
        /// Base height added before any children are counted.
        /// </summary>
        [SerializeField]
        private float m_sizeDelta = 0f;
        public float sizeDelta
        {
            get { return m_sizeDelta; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_sizeDelta, value)) SetDirty(); }
        }

        /// <summary>
        /// 0 counts only direct children and each higher value adds one more generation; -1 has no
        /// limit.
        /// </summary>
        [SerializeField]
        private int m_maxDepth = 0;
        public int maxDepth
        {
            get { return m_maxDepth; }
            set { if (SetPropertyUtilityExternal.SetStruct(ref m_maxDepth, value)) SetDirty(); }
        }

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

        private DrivenRectTransformTracker m_Tracker;

        protected ResizeToFitChildren()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            m_Tracker.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetDirty();
        }

        private void HandleSelfFittingAlongAxis()
        {
            m_Tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
            // Only the height is driven, and the width is left to others.
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, HandleSelfFitting(m_Rect, sizeDelta, 0));
        }

        /// <summary>
        /// Example with sizeDelta 10 and maxDepth 0: one child at y -5 with preferred height 30,
        /// and one at y -40 with preferred 0 and rect height 50, give 10 + 5 + 30 + 40 + 50 = 135.
        /// </summary>
        private float HandleSelfFitting(RectTransform currRoot, float currSize, int iteration)
        {
            // Past the depth limit, calls still happen but each one returns currSize unchanged.
            if (maxDepth == -1 || iteration <= maxDepth)
            {
                foreach (RectTransform rt in currRoot)
                {
                    if (rt.gameObject.activeSelf == true)
                    {
                        // A downward anchored offset adds to the height, so y = -40 adds 40.
                        currSize += -rt.anchoredPosition.y;
                        var elementalSize = LayoutUtility.GetPreferredSize(rt, 1);
                        // A preferred height of zero, as for a child with no layout element, falls
                        // back to the rect's own height.
                        if (elementalSize == 0)
                        {
                            currSize += rt.rect.height;
                        }
                        else
                        {
                            currSize += elementalSize;
                        }
                        // Grandchildren add to the total on top of their parent, by the same
                        // rules.
                        currSize = HandleSelfFitting(rt, currSize, (iteration + 1));
                        
                    }
                }
            }
            return currSize;
        }
        public virtual void SetLayoutHorizontal()
        {
            m_Tracker.Clear();
        }

        public virtual void SetLayoutVertical()
        {
            HandleSelfFittingAlongAxis();
        }

        public void SetDirty()
        {
            // Does nothing while disabled, so values set then only take effect after OnEnable
            // marks the layout again.
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
