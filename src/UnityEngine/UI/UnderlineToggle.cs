/*
 * Toggle exposing active and inactive sprites as aliases of the inherited down and up sprites. Its
 * SetText colours an UnderlinedText and shows that text's underline only while on.
 */
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Underlined Toggle", 33)]
    public class UnderlineToggle : ColorAndSpriteToggle
    {
        public UnderlineToggle()
        { }

        /// <summary>
        /// Aliases downSprite, so setting either name changes both.
        /// </summary>
        public Sprite activeSprite { get { return downSprite; } set { downSprite = value; } }
        
        public Sprite inactiveSprite { get { return upSprite; } set { upSprite = value; } }
        

        protected override void SetText()
        {
            var underlinedText = GetText<UnderlinedText>();
            // Without an UnderlinedText, the text is left untouched.
            if (underlinedText != null)
            {
                underlinedText.color = isOn ? textDownColor : textUpColor;
                underlinedText.underlineIsOn = isOn;
            }
        }
    }
}
