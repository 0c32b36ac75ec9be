/*
 * A toggle whose only visual effect is swapping a label between two localized texts: downText when
 * on and upText when off. It also stands in for its target graphic in layout by passing on that
 * graphic's sizes, and it asks layout to ignore it when there is no such graphic.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class TextChangeToggle : ToggleBase, ILayoutElement, ILayoutIgnorer
    {
		[SerializeField]
		protected Text targetText;
		[SerializeField]
		[TextArea(3, 10)]
		protected string upText;
		[SerializeField]
		[TextArea(3, 10)]
		protected string downText;

		#region Layout Methods

		public void CalculateLayoutInputHorizontal() { }
		public void CalculateLayoutInputVertical() { }

		public float minWidth      { get { return (targetGraphic as ILayoutElement).minWidth;        } }
		public float preferredWidth{ get { return (targetGraphic as ILayoutElement).preferredWidth;   } }
		public float flexibleWidth { get { return (targetGraphic as ILayoutElement).flexibleWidth;    } }
		public float minHeight     { get { return (targetGraphic as ILayoutElement).minHeight;        } }
		public float preferredHeight {get { return (targetGraphic as ILayoutElement).preferredHeight;   } }
		public float flexibleHeight{ get { return (targetGraphic as ILayoutElement).flexibleHeight;    } }
		public int layoutPriority  { get { return 0; } }
		/// <summary>
		/// True when there is no target graphic, or when the graphic is not a layout element, so
		/// parent layout groups leave this object out.
		/// </summary>
		public bool ignoreLayout{ get { return targetGraphic == null || (targetGraphic as ILayoutElement) == null; } }
		#endregion
		protected void SetText()
		{
			if (targetText != null) targetText.text = Localizer.Get(m_IsOn ? downText : upText);
		}

		protected override void Awake()
		{
			base.Awake();
			// Shows the text for the serialized state before any toggle change happens.
			SetText();
		}

		protected override void PlayEffect()
		{
			PlayEffect(true);
		}

		protected override void PlayEffect(bool forceInstant)
		{
			// forceInstant is not used; the label changes at once either way.
			SetText();
		}
    }
}
