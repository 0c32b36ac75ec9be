/*
 * Text that can localize its string on Awake and, after the normal text mesh is built, adds one
 * underline quad per generated text line. Each quad's height and UV come from generating an
 * underscore with the same settings. Its horizontal extent runs from a line's first to last
 * character vertex. Setters mark vertices dirty only on a real change, so OnPopulateMesh reruns.
 */
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class UnderlinedText : Text
    {
        /// <summary>
        /// Divides every underline Y coordinate, so a larger value pulls the underline toward the
        /// origin.
        /// </summary>
        protected float scaleFactor { get { return ScaleFactor.scale; } }

        [SerializeField] protected bool m_Localize;
        [SerializeField] protected float m_LineSize;
        /// <summary>
        /// Added to each underline's Y before the division by scaleFactor, shifting it vertically.
        /// </summary>
        [SerializeField] protected float m_LineDelta;

        [SerializeField]
        protected bool m_UnderlineIsOn = true;

        public bool underlineIsOn
        {
            get { return m_UnderlineIsOn; }
            set
            {
                if (m_UnderlineIsOn == value)
                    return;
                m_UnderlineIsOn = value;
                SetVerticesDirty();
            }
        }

        public float lineSize
        {
            get { return m_LineSize; }
            set
            {
                if (m_LineSize == value)
                    return;
                m_LineSize = value;
                SetVerticesDirty();
            }
        }

        public float lineDelta
        {
            get { return m_LineDelta; }
            set
            {
                if (m_LineDelta == value)
                    return;
                m_LineDelta = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Characters skipped at the start of the first line before its underline begins.
        /// </summary>
        [SerializeField] protected int m_FirstLineIndent;

        public int firstLineIndent
        {
            get { return m_FirstLineIndent; }
            set
            {
                if (m_FirstLineIndent == value)
                    return;
                m_FirstLineIndent = value;
                SetVerticesDirty();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Localize)
            {
                // Runs once at Awake, and this class does not localize later changes to text.
                text = LocalizedText.LocalizeOnAwake(text);
            }
        }

        public int GetVerticalAlignment()
        {
            // TextAnchor rows hold three values each, giving -1 for upper, 0 for middle and 1 for
            // lower; MiddleCenter (4) gives 4/3-1 = 0.
            return ((int)alignment)/3 - 1;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Without a font, neither the text nor the underline is drawn.
            if (font == null)
                return;

            base.OnPopulateMesh(vh);

            if (!underlineIsOn)
                return;

            // Suppresses this Text's font-texture-rebuilt handling while the extra generator
            // populates.
            m_DisableFontTextureRebuiltCallback = true;
            var generator = new TextGenerator(1);
            string underscore = "_";
            // Appends one newline per extra line, so three lines give "_\n\n"; only the first
            // underscore's quad is read.
            for (var i = 1; i < cachedTextGenerator.lines.Count; ++i)
            {
                underscore += "\n";
            }
            
            generator.Populate(underscore, GetGenerationSettings(rectTransform.rect.size));
            var rect = rectTransform.rect;
            var pivot = GetTextAnchorPivot(alignment);
            // Picks the rect corner matching the alignment pivot, so the underline snaps to the
            // same pixel offset as the glyphs.
            var roundingOffset = new Vector2(
                pivot.x == 1f ? rect.xMax : rect.xMin,
                pivot.y == 0f ? rect.yMin : rect.yMax);
            roundingOffset = PixelAdjustPoint (roundingOffset) - roundingOffset;
            // Converts the cached generator's pixel positions to local units.
            float unitsPerPixel = 1 / pixelsPerUnit;
            
            var quad = new[] { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };
            quad[0].color = color;
            quad[1].color = color;
            quad[2].color = color;
            quad[3].color = color;
            float offset = 0;
            for (var i = 0; i < cachedTextGenerator.lines.Count; ++i)
            {
                var firstVert = i == 0 ? cachedTextGenerator.verts[(cachedTextGenerator.lines[0].startCharIdx + firstLineIndent) * 4] : cachedTextGenerator.verts[cachedTextGenerator.lines[i].startCharIdx * 4];
                // Uses vertex 1 of the character before the next line's start, and on the last
                // line the final glyph's first vertex.
                var lastVert = i < cachedTextGenerator.lines.Count - 1 ? cachedTextGenerator.verts[(cachedTextGenerator.lines[i + 1].startCharIdx - 1) * 4 + 1] : cachedTextGenerator.verts[cachedTextGenerator.verts.Count - 4];
                firstVert.position *= unitsPerPixel;
                lastVert.position *= unitsPerPixel;
	            
                if (roundingOffset != Vector2.zero)
                {
                    firstVert.position.x += roundingOffset.x;
                    firstVert.position.y += roundingOffset.y;
                    lastVert.position.x += roundingOffset.x;
                    lastVert.position.y += roundingOffset.y;
                }
                
                // Y comes from the underscore quad, lowered by the heights of earlier lines and
                // raised by lineDelta, then divided by scaleFactor. X spans the first to last
                // vertex.
                quad[0].position = new Vector3(firstVert.position.x, (-offset + lineDelta + generator.verts[0].position.y) / scaleFactor);
                quad[0].uv0 = generator.verts[0].uv0;
                quad[1].position = new Vector3(lastVert.position.x, (-offset + lineDelta + generator.verts[1].position.y) / scaleFactor);
                quad[1].uv0 = generator.verts[1].uv0;
                quad[2].position = new Vector3(lastVert.position.x, (-offset + lineDelta + generator.verts[2].position.y) / scaleFactor);
                quad[2].uv0 = generator.verts[2].uv0;
                quad[3].position = new Vector3(firstVert.position.x, (-offset + lineDelta + generator.verts[3].position.y) / scaleFactor);
                quad[3].uv0 = generator.verts[3].uv0;

                vh.AddUIVertexQuad(quad);
                // Accumulates line heights, e.g. lines of height 20 push the third underline down
                // by 40 before scaling.
                offset += cachedTextGenerator.lines[i].height;
            }
            m_DisableFontTextureRebuiltCallback = false;
        }
    }
}
