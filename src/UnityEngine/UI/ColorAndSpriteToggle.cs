namespace UnityEngine.UI
{
    /// <summary>
    /// A toggle drawn by its target graphic: downColor and downSprite while on, upColor and upSprite
    /// while off (an empty sprite keeps the image's own), with its label's colour following in
    /// SetText. The change is always instant.
    /// </summary>
    public class ColorAndSpriteToggle : ColorToggle
    {
        public Sprite upSprite;
        public Sprite downSprite;
        public Color textUpColor = Color.black;
        public Color textDownColor = Color.white;

        protected override void PlayEffect()
        {
            PlayEffect(true);
        }

        protected override void PlayEffect(bool forceInstant)
        {
            if (targetGraphic != null)
            {
                targetGraphic.color = isOn ? downColor : upColor;
                Image image = targetGraphic as Image;
                Sprite sprite = isOn ? downSprite : upSprite;
                if (image != null && sprite != null)
                {
                    image.sprite = sprite;
                }
            }
            SetText();
        }

        protected virtual void SetText()
        {
            Text label = GetText<Text>();
            if (label != null)
            {
                label.color = isOn ? textDownColor : textUpColor;
            }
        }

        protected T GetText<T>() where T : Text
        {
            return GetComponentInChildren<T>();
        }
    }
}
