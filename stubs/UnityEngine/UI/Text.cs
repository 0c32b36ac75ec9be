// Stand-in for the Unity engine: the Text graphic. Its mesh comes from cachedTextGenerator when it
// rebuilds (no font, no mesh, as in Unity); its layout sizes come from cachedTextGeneratorForLayout.
using System;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Text", 10)]
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1;

        [NonSerialized] private TextGenerator m_TextCache;
        [NonSerialized] private TextGenerator m_TextCacheForLayout;
        [NonSerialized] protected bool m_DisableFontTextureRebuiltCallback = false;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (ReferenceEquals(m_Font, value)) return;
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize { get { return m_FontSize; } set { Set(ref m_FontSize, value); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { Set(ref m_FontStyle, value); } }
        public TextAnchor alignment { get { return m_Alignment; } set { Set(ref m_Alignment, value); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { Set(ref m_BestFit, value); } }

        void Set<T>(ref T field, T value) where T : struct
        {
            if (field.Equals(value)) return;
            field = value;
            SetVerticesDirty();
            SetLayoutDirty();
        }

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = new TextGenerator(m_Text.Length)); }
        }

        public TextGenerator cachedTextGeneratorForLayout
        {
            get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); }
        }

        // Pixels per canvas unit: the root canvas's scale factor.
        public float pixelsPerUnit
        {
            get
            {
                Canvas root = rootCanvas;
                // Unity reads the nearest Canvas rather than the root one, does not clamp the
                // scale factor, and for a font that is not dynamic uses the ratio of the font's
                // size to fontSize; this stub only ever uses the root canvas's scale factor.
                return root != null ? Mathf.Max(root.scaleFactor, 0.0001f) : 1f;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents,
                font = m_Font,
                fontSize = m_FontSize,
                resizeTextMinSize = m_MinSize,
                resizeTextMaxSize = m_MaxSize,
                textAnchor = m_Alignment,
                alignByGeometry = m_AlignByGeometry,
                scaleFactor = pixelsPerUnit,
                color = color,
                richText = m_RichText,
                lineSpacing = m_LineSpacing,
                fontStyle = m_FontStyle,
                resizeTextForBestFit = m_BestFit,
                updateBounds = false,
                horizontalOverflow = m_HorizontalOverflow,
                verticalOverflow = m_VerticalOverflow,
                pivot = rectTransform.pivot,
                generateOutOfBounds = true
            };
        }

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int a = (int)anchor;
            return new Vector2((a % 3) * 0.5f, 1f - (a / 3) * 0.5f);
        }

        // One quad per character from the generator (pixels, scaled back to canvas units); the
        // generator's last quad only marks the end of the text and is left out.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (font == null) return;
            m_DisableFontTextureRebuiltCallback = true;
            cachedTextGenerator.PopulateWithErrors(text, GetGenerationSettings(rectTransform.rect.size), gameObject);
            toFill.Clear();
            float unitsPerPixel = 1 / pixelsPerUnit;
            UIVertex[] quad = new UIVertex[4];
            int count = cachedTextGenerator.verts.Count - 4;
            // Unity also shifts every quad by the pixel rounding offset of the first vertex; this
            // stub adds the quads unshifted.
            for (int i = 0; i < count; i++)
            {
                UIVertex v = cachedTextGenerator.verts[i];
                v.position *= unitsPerPixel;
                quad[i & 3] = v;
                if ((i & 3) == 3) toFill.AddUIVertexQuad(quad);
            }
            m_DisableFontTextureRebuiltCallback = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity also registers the text with its font update tracker here so that font texture
            // rebuilds redraw it; this stub registers nothing.
            cachedTextGenerator.Invalidate();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0; } }

        public virtual float preferredWidth
        {
            get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
        }

        public virtual float flexibleWidth { get { return -1; } }

        public virtual float minHeight { get { return 0; } }

        // The height of the text wrapped at the current width.
        public virtual float preferredHeight
        {
            get
            {
                TextGenerationSettings settings = GetGenerationSettings(new Vector2(GetPixelAdjustedRect().size.x, 0));
                return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, settings) / pixelsPerUnit;
            }
        }

        public virtual float flexibleHeight { get { return -1; } }

        public virtual int layoutPriority { get { return 0; } }
    }
}
