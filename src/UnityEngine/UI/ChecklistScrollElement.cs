/*
 * Checklist row with a toggle and inline numbered link labels placed after its text. Awake counts
 * the prefab's own children, so links added later by GenerateLinks are told apart by index.
 * RepositionLinks runs in every vertical layout pass. It places each link after the end of the
 * last text line and wraps to a new line when a link would overflow. Each wrap adds one line
 * height to extraLineDelta, which the min and preferred heights include along with fixed spacing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(ToggleBase))]
	public class ChecklistScrollElement : ScrollRectElement
	{
		private const float OVERRIDE_SPACING = 16f;
		private int baseChildren;
		private float extraLineDelta = 0f;

		public float scaleFactor
		{
			get
			{
				return global::ScaleFactor.scale;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			baseChildren = transform.childCount;
		}

		public void InitToggle(bool startState, UnityAction<bool> callback)
		{
			var toggle = GetComponent<ToggleBase>();
			toggle.isOn = startState;
			// Setting isOn before the listener is added keeps the initial state from firing the
			// callback. Earlier listeners are not removed.
			toggle.onValueChanged.AddListener(callback);
		}

		public override float minHeight
		{
			get
			{
				return base.minHeight + extraLineDelta + OVERRIDE_SPACING;
			}
		}

		public override float preferredHeight
		{
			get
			{
				return base.preferredHeight + extraLineDelta + OVERRIDE_SPACING;
			}
		}

		public override void CalculateLayoutInputVertical()
		{
			base.CalculateLayoutInputVertical();
			RepositionLinks();
		}

		public void GenerateLinks(global::ChecklistElement element)
		{
			for (int i = 0; i < element.links.Count; i++)
			{
				var currlink = element.links[i];
				var linkText = global::SingletonParam<global::ChecklistScrollParameters>.instance.GetLinkObject(transform).GetComponent<Text>();
				// For three links numbered 4, 7 and 9, the labels are " 4,", " 7," and " 9".
				linkText.text = " " + currlink.numberID + (i == element.links.Count - 1 ? string.Empty : ",");
				linkText.GetComponent<Button>().onClick.AddListener(() =>
				{
					StartCoroutine(currlink.Execute(() =>
					{
						global::MonoBehaviourSingleton<global::UIAnimator>.instance.AnimateTransition("home", currlink.animTarget);
						global::GUIMisc.RegisterBackFunction(currlink.BackButtonFunctionality);
					}));
				});
			}
		}

		public void RepositionLinks()
		{
			TextGenerator generator = new TextGenerator();
			var settings = target.GetGenerationSettings(new Vector2((target.transform as RectTransform).rect.width, LayoutUtility.GetPreferredSize(target.transform as RectTransform, 1)));
			generator.Populate(text, settings);
			float yPos = 0;
			extraLineDelta = 0f;
			// Sums the heights of every line except the last, so links start on the last text
			// line.
			for (int i = 0; i < generator.lineCount - 1; i++)
			{
				yPos -= generator.lines[i].height;
			}

			// Starting x is the width of the last line's text, converted out of the canvas scale.
			float currDelta = generator.GetPreferredWidth(text.Substring(generator.lines[generator.lineCount - 1].startCharIdx), settings) / scaleFactor;
			for (int i = baseChildren; i < transform.childCount; i++)
			{
				var linkText = transform.GetChild(i).GetComponent<Text>();
				float linkSize = generator.GetPreferredWidth(linkText.text, settings) / scaleFactor;
				// When a link would overflow the text width, its leading space is dropped, y moves
				// down one line and x resets to 0.
				if (currDelta + linkSize > target.cachedTextGeneratorForLayout.rectExtents.width / scaleFactor)
				{
					if (linkText.text.StartsWith(" "))
					{
						linkText.text = linkText.text.Substring(1);
						linkSize = generator.GetPreferredWidth(linkText.text, settings) / scaleFactor;
					}
					yPos -= generator.lines[0].height;
					extraLineDelta += generator.lines[0].height / scaleFactor;
					currDelta = 0;
				}
				else if (!linkText.text.StartsWith(" "))
				{
					linkText.text = " " + linkText.text;
					linkSize = generator.GetPreferredWidth(linkText.text, settings) / scaleFactor;
				}

				// Sizes and positions are divided by scaleFactor because the generator measures in
				// scaled pixels.
				linkText.rectTransform.sizeDelta = new Vector2(linkSize, generator.lines[0].height / scaleFactor);
				linkText.rectTransform.anchoredPosition = new Vector2(currDelta, yPos / scaleFactor);
				currDelta += linkSize;
			}
		}
	}

}
