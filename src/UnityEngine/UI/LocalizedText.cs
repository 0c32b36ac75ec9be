/*
 * A Text whose assigned strings pass through Localizer.Get. Its serialized text is localized once
 * in Awake with GetWithReplace, and writing base.text there skips the setter so the string is not
 * also run through Get.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class LocalizedText : Text
    {
        public override string text
        {
            set
            {
                base.text = Localizer.Get(value);
            }
            get
            {
                return base.text;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            base.text = LocalizeOnAwake(text);
        }

        public static string LocalizeOnAwake(string baseText)
        {
            return Localizer.GetWithReplace(baseText);
        }
    }
}
