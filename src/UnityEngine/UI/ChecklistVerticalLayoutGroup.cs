/*
 * Vertical layout that replaces the normal spacing after chosen children with per-object values.
 * Overrides are matched with a moving index, so spacingOverrideObjects must list children in
 * layout order. A child that isn't the next expected entry gets default spacing. Both the size
 * pass and the placement pass reset the index so each walks the list from the start.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class ChecklistVerticalLayoutGroup : FlexibleVerticalLayoutGroup
	{
		[System.Serializable]
		public class SpacingOverrideObject
		{
			public RectTransform obj;
			public float value;
		}
		public List<SpacingOverrideObject> spacingOverrideObjects;

		int currOverrideIndex = 0;

		protected override void CalculateSpacing(RectTransform child, float childSize, ref float pos)
		{
			if (currOverrideIndex < spacingOverrideObjects.Count && child == spacingOverrideObjects[currOverrideIndex].obj)
			{
				// For a child 40 high with an override of 8, the position advances by 48 instead
				// of 40 plus the default spacing.
				pos += childSize + spacingOverrideObjects[currOverrideIndex].value;
				currOverrideIndex++;
				return;
			}

			base.CalculateSpacing(child, childSize, ref pos);
		}

		protected override void CalculateSpacingTotal(RectTransform child, float min, float preferred, ref float totalMin, ref float totalPreferred)
		{
			if (currOverrideIndex < spacingOverrideObjects.Count && child == spacingOverrideObjects[currOverrideIndex].obj)
			{
				totalMin += min + spacingOverrideObjects[currOverrideIndex].value;
				totalPreferred += preferred + spacingOverrideObjects[currOverrideIndex].value;
				currOverrideIndex++;
				return;
			}

			base.CalculateSpacingTotal(child, min, preferred, ref totalMin, ref totalPreferred);
		}

		protected override void CalcAlongAxis(int axis, bool isVertical)
		{
			currOverrideIndex = 0;
			base.CalcAlongAxis(axis, isVertical);
		}

		protected override void SetChildrenAlongAxis(int axis, bool isVertical)
		{
			currOverrideIndex = 0;
			base.SetChildrenAlongAxis(axis, isVertical);
		}
	}
}
