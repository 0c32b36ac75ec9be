using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;


namespace UnityEngine.UI
{
	/// <summary>
	/// Horizontal layout in which, with HeightControlsWidth, the child m_ThumbnailObject takes its
	/// width from the group's inner height times m_AspectRatio, not from its own layout sizes.
	/// </summary>
	public class ThumbnailLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		/// <summary>
		/// Specifies the ratio mode for the height in combination with the preferred size.
		/// </summary>
		public enum AspectMode
		{
			/// <summary>
			/// The height is not constrained.
			/// </summary>
			None,

			/// <summary>
			/// The width of the thumbnail will be controlled by the height and a fixed aspect ratio.
			/// </summary>
			HeightControlsWidth,
		}

		[SerializeField]
		private AspectMode m_AspectMode;

		[SerializeField ] private UnityEngine.RectTransform m_ThumbnailObject;
		[SerializeField]
		private float m_AspectRatio = 1;

		/// <summary>
		/// Cached thumbnail width on the main axis. Only UpdateRect writes it, so it stays 0 or
		/// keeps its last value while the mode is None or no thumbnail is set.
		/// </summary>
		float baseValue;

		protected ThumbnailLayoutGroup()
		{}

		/// <summary>
		/// See: <see cref="AspectMode"/> for further information.
		/// </summary>
		public AspectMode aspectMode { get { return m_AspectMode; } set { if (SetPropertyUtilityExternal.SetStruct(ref m_AspectMode, value)) { UpdateRect(); SetDirty(); } } }

		/// <summary>
		/// The aspect ratio to enforce.
		/// </summary>
		public float aspectRatio { get { return m_AspectRatio; } set { if (SetPropertyUtilityExternal.SetStruct(ref m_AspectRatio, value)) { UpdateRect(); SetDirty(); } } }

		protected void UpdateRect() {
			if (m_ThumbnailObject != null) {
				switch (m_AspectMode) {
				case AspectMode.HeightControlsWidth:
					{
						// Height 100 with 20 vertical padding and ratio 1.5 gives a thumbnail
						// width of 120.
						baseValue = (rectTransform.rect.height - padding.vertical) * m_AspectRatio;
						SetDirty();
					}
					break;
				}
			}
		}

		protected override void OnRectTransformDimensionsChange()
		{
			UpdateRect();
			base.OnRectTransformDimensionsChange();
		}

		protected override void OnTransformChildrenChanged()
		{
			UpdateRect();
			base.OnTransformChildrenChanged();
		}

		protected override void OnEnable()
		{
			UpdateRect();
			base.OnEnable();
		}

		protected override void OnDidApplyAnimationProperties()
		{
			UpdateRect();
			base.OnDidApplyAnimationProperties();
		}

		/// <summary>
		/// Called by the layout system to calculate the horizontal layout size.
		/// Also see <see cref="ILayoutElement"/>
		/// </summary>
		public override void CalculateLayoutInputHorizontal()
		{
		    base.CalculateLayoutInputHorizontal();

			for (int i = 0; i < rectTransform.childCount && m_ThumbnailObject == null; i++)
			{
				if (m_ThumbnailObject == null)
					continue;

				var ignorer = m_ThumbnailObject.GetComponent(typeof(ILayoutIgnorer)) as ILayoutIgnorer;

				if (!m_ThumbnailObject.gameObject.activeInHierarchy || (ignorer != null && ignorer.ignoreLayout))
				{
					m_ThumbnailObject = null;
				}
			}

			// The false argument makes axis 0 the main axis. Children are summed along it, while
			// axis 1 takes their maximum.
			CalcAlongAxisCustom(0, false);
		}

		/// <summary>
		/// Called by the layout system to calculate the vertical layout size.
		/// Also see <see cref="ILayoutElement"/>
		/// </summary>
		public override void CalculateLayoutInputVertical()
		{
		    CalcAlongAxisCustom(1, false);
		}

		/// <summary>
		/// Called by the layout system
		/// Also see <see cref="ILayoutElement"/>
		/// </summary>
		public override void SetLayoutHorizontal()
		{
		    SetChildrenAlongAxisCustom(0, false);
		}

		/// <summary>
		/// Called by the layout system
		/// Also see <see cref="ILayoutElement"/>
		/// </summary>
		public override void SetLayoutVertical()
		{
		    SetChildrenAlongAxisCustom(1, false);
		}

		/// <summary>
		/// Calculate the layout element properties for this layout element along the given axis.
		/// </summary>
		/// <param name="axis">The axis to calculate for. 0 is horizontal and 1 is vertical.</param>
		/// <param name="isVertical">Is this group a vertical group?</param>
		protected void CalcAlongAxisCustom(int axis, bool isVertical)
		{
			float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);
			float totalMin = combinedPadding;
			float totalPreferred = combinedPadding;
			float totalFlexible = 0;

			// For this horizontal group this is true only for axis 1, the cross axis.
			bool alongOtherAxis = (isVertical ^ (axis == 1));
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				float min, preferred, flexible;
				// The thumbnail is overridden only on the main axis and only with
				// HeightControlsWidth. Its min and preferred are
				// both baseValue and its flexible is 0, though childForceExpandWidth below still
				// raises that flexible to 1.
				if (child == m_ThumbnailObject && alongOtherAxis == false && m_AspectMode == AspectMode.HeightControlsWidth) {
					min = baseValue;
					preferred = baseValue;
					flexible = 0f;
				} else {
					min = LayoutUtility.GetMinSize(child, axis);
					preferred = LayoutUtility.GetPreferredSize(child, axis);
					flexible = LayoutUtility.GetFlexibleSize(child, axis);
				}

				if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
					flexible = Mathf.Max(flexible, 1);

                if (alongOtherAxis)
				{
					totalMin = Mathf.Max(min+combinedPadding, totalMin);
					totalPreferred = Mathf.Max(preferred+combinedPadding, totalPreferred);
					totalFlexible = Mathf.Max(flexible, totalFlexible);
				}
				else
				{
					totalMin += min + spacing;
					totalPreferred += preferred + spacing;

					// Increment flexible size with element's flexible size.
					totalFlexible += flexible;
				}

				
			}

			// Removes the spacing added after the last child. Three children of 50 with spacing 10
			// give 180 - 10 = 170, plus padding.
			if (!alongOtherAxis && rectChildren.Count > 0) {
				totalMin -= spacing;
				totalPreferred -= spacing;
			}
			// Preferred never drops below min.
			totalPreferred = Mathf.Max(totalMin, totalPreferred);
			SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
		}

		/// <summary>
		/// Set the positions and sizes of the child layout elements for the given axis.
		/// </summary>
		/// <param name="axis">The axis to handle. 0 is horizontal and 1 is vertical.</param>
		/// <param name="isVertical">Is this group a vertical group?</param>
		protected void SetChildrenAlongAxisCustom(int axis, bool isVertical)
		{
		    float size = rectTransform.rect.size[axis];
			bool alongOtherAxis = (isVertical ^ (axis == 1));
		    if (alongOtherAxis)
		    {
		        float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
				
		        for (int i = rectChildren.Count - 1; i >= 0; i--)
		        {
		            RectTransform child = rectChildren[i];
		            float min = LayoutUtility.GetMinSize(child, axis);
		            float preferred = LayoutUtility.GetPreferredSize(child, axis);
		            float flexible = LayoutUtility.GetFlexibleSize(child, axis);
		            
		            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
		                flexible = Mathf.Max(flexible, 1);

		            // A flexible child spans the inner size, a fixed one is capped at its
		            // preferred size, and min always wins.
		            float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
		            float startOffset = GetStartOffset(axis, requiredSpace);
		            SetChildAlongAxis(child, axis, startOffset, requiredSpace);
		        }
		    }
		    else
		    {
		        float pos = (axis == 0 ? padding.left : padding.top);

				// When nothing can stretch and the content is smaller than the rect,
				// GetStartOffset aligns the whole row by childAlignment.
				if (GetTotalFlexibleSize(axis) == 0 && GetTotalPreferredSize(axis) < size)
					pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));

				float minMaxLerp = 0;
				// Skipped when the totals are equal, which avoids dividing by zero. Totals of min
				// 100 and preferred 200 in a rect of 150 give 0.5.
				if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
					minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
				
		        float extraFlexibleSpace = 0;
		        // Space beyond the preferred total is shared per unit of flexible size. Size 300,
		        // preferred 200 and flexible 2 give 50 per unit.
		        if (size > GetTotalPreferredSize(axis))
		        {
		            if (GetTotalFlexibleSize(axis) > 0)
		                extraFlexibleSpace = (size - GetTotalPreferredSize(axis)) / GetTotalFlexibleSize(axis);
		        }

		        // The index runs downward while pos grows, so the last child in rectChildren is
		        // placed first, at the start edge.
		        for (int i = rectChildren.Count - 1; i >= 0; i--)
		        {
				    RectTransform child = rectChildren[i];
					float min, preferred, flexible;
					if (child == m_ThumbnailObject && m_AspectMode == AspectMode.HeightControlsWidth) {
						min = baseValue;
						preferred = baseValue;
						flexible = 0f;
					} else {
						min = LayoutUtility.GetMinSize(child, axis);
						preferred = LayoutUtility.GetPreferredSize(child, axis);
						flexible = LayoutUtility.GetFlexibleSize(child, axis);
					}

					if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
						flexible = Mathf.Max(flexible, 1);
		        	
					
					float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
		            childSize += flexible * extraFlexibleSpace;
		            SetChildAlongAxis(child, axis, pos, childSize);
		            pos += childSize + spacing;
		        }
		    }
		}
	}
}
