namespace UnityEngine.UI
{
    /// <summary>
    /// A toggle that swaps colours and sprites with its state. TODO(UI framework issue).
    /// </summary>
    public class ColorAndSpriteToggle : ColorToggle
    {
        public Sprite upSprite;
        public Sprite downSprite;
        public Color textUpColor = Color.black;
        public Color textDownColor = Color.white;

        protected override void PlayEffect() { PlayEffect(true); }

        protected override void PlayEffect(bool forceInstant) { SetText(); }

        protected virtual void SetText() { }

        protected T GetText<T>() where T : Text { return GetComponentInChildren<T>(); }
    }
}
