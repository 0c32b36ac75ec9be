// Stand-in for the Unity engine: text generation with a plain fixed-advance metric. Rule: every
// character advances fontSize * 0.5 and every line is fontSize * 1.2 * lineSpacing high (both times
// scaleFactor, so results are in pixels); rich-text tags and '\n' take no width; words wrap at the
// extents' width when horizontalOverflow is Wrap. As Unity's generator of this era did, one extra
// zero-width quad after the last character marks the end of the text.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TextAnchor
    {
        /// <summary>
        /// Unity's TextAnchor has nine values, 0 to 8, from UpperLeft to LowerRight; this stub
        /// defines three, though Text.GetTextAnchorPivot's formula covers all nine.
        /// </summary>
        UpperLeft = 0,
        MiddleLeft = 3, MiddleCenter = 4
    }

    /// <summary>
    /// Unity's FontStyle also has Italic and BoldAndItalic; this stub has two values, and Populate
    /// never reads fontStyle.
    /// </summary>
    public enum FontStyle { Normal = 0, Bold = 1 }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public struct UILineInfo
    {
        public int startCharIdx;
        public float height;
        public float topY;
        public float leading;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public struct TextGenerationSettings : IEquatable<TextGenerationSettings>
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;

        public bool Equals(TextGenerationSettings o)
        {
            // Unity compares the float and color fields with a small tolerance; this stub needs
            // exact equality, so a tiny float change misses the cache in Populate.
            return ReferenceEquals(font, o.font) && color.Equals(o.color) && fontSize == o.fontSize && lineSpacing.Equals(o.lineSpacing)
                && richText == o.richText && scaleFactor.Equals(o.scaleFactor) && fontStyle == o.fontStyle && textAnchor == o.textAnchor
                && alignByGeometry == o.alignByGeometry && resizeTextForBestFit == o.resizeTextForBestFit
                && resizeTextMinSize == o.resizeTextMinSize && resizeTextMaxSize == o.resizeTextMaxSize && updateBounds == o.updateBounds
                && verticalOverflow == o.verticalOverflow && horizontalOverflow == o.horizontalOverflow
                && generationExtents.Equals(o.generationExtents) && pivot.Equals(o.pivot) && generateOutOfBounds == o.generateOutOfBounds;
        }

        public override bool Equals(object obj) { return obj is TextGenerationSettings s && Equals(s); }

        public override int GetHashCode() { return fontSize ^ generationExtents.GetHashCode() ^ (int)textAnchor; }
    }

    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts;
        /// <summary>
        /// Unity exposes character infos through characters and characterCount; this stub fills
        /// this list but gives no way to read it.
        /// </summary>
        readonly List<UICharInfo> m_Characters;
        readonly List<UILineInfo> m_Lines;
        string m_LastString;
        TextGenerationSettings m_LastSettings;
        bool m_HasGenerated;

        public TextGenerator() : this(50) { }

        public TextGenerator(int initialCapacity)
        {
            m_Verts = new List<UIVertex>((initialCapacity + 1) * 4);
            m_Characters = new List<UICharInfo>(initialCapacity + 1);
            m_Lines = new List<UILineInfo>(20);
        }

        public IList<UIVertex> verts { get { return m_Verts; } }
        public IList<UILineInfo> lines { get { return m_Lines; } }
        public int lineCount { get { return m_Lines.Count; } }
        public Rect rectExtents { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        public void Invalidate() { m_HasGenerated = false; }

        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context)
        {
            // Unity logs any generation error or warning against context; this stub ignores
            // context, logs nothing and returns whatever Populate returns.
            return Populate(str, settings);
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.resizeTextForBestFit = false;
            settings.updateBounds = true;
            Populate(str, settings);
            return rectExtents.width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.resizeTextForBestFit = false;
            settings.updateBounds = true;
            Populate(str, settings);
            return rectExtents.height;
        }

        struct Line
        {
            public int start, end;
            public float width;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? string.Empty;
            // Unity treats a null font as an error and returns false; this stub never reads the
            // font, lays the text out anyway and returns true every time.
            if (m_HasGenerated && str == m_LastString && settings.Equals(m_LastSettings)) return true;
            m_LastString = str;
            m_LastSettings = settings;
            m_HasGenerated = true;

            float scale = settings.scaleFactor > 0 ? settings.scaleFactor : 1;
            Vector2 ext = settings.generationExtents * scale;
            bool finiteW = !float.IsInfinity(ext.x) && !float.IsNaN(ext.x);
            bool finiteH = !float.IsInfinity(ext.y) && !float.IsNaN(ext.y);
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && finiteW;
            bool[] zero = ZeroWidth(str, settings.richText);

            int size = settings.fontSize;
            List<Line> layout = Layout(str, zero, size * 0.5f * scale, wrap ? ext.x : float.PositiveInfinity);
            if (settings.resizeTextForBestFit && settings.resizeTextMaxSize > 0)
            {
                for (size = Math.Max(settings.resizeTextMaxSize, settings.resizeTextMinSize); size >= settings.resizeTextMinSize; size--)
                {
                    layout = Layout(str, zero, size * 0.5f * scale, wrap ? ext.x : float.PositiveInfinity);
                    float widest = 0;
                    foreach (Line l in layout) widest = Math.Max(widest, l.width);
                    bool fitsH = !finiteH || layout.Count * size * 1.2f * settings.lineSpacing * scale <= ext.y + 0.01f;
                    bool fitsW = !finiteW || widest <= ext.x + 0.01f;
                    if ((fitsH && fitsW) || size == settings.resizeTextMinSize) break;
                }
            }
            fontSizeUsedForBestFit = size;

            float advance = size * 0.5f * scale;
            float lineHeight = size * 1.2f * settings.lineSpacing * scale;
            if (settings.verticalOverflow == VerticalWrapMode.Truncate && finiteH && str.Length > 0 && lineHeight > 0)
            {
                int fit = Math.Max(0, (int)Math.Floor((ext.y + 0.01f) / lineHeight));
                if (fit < layout.Count) layout.RemoveRange(fit, layout.Count - fit);
            }

            float blockW = 0;
            foreach (Line l in layout) blockW = Math.Max(blockW, l.width);
            float blockH = layout.Count * lineHeight;
            float boxW = finiteW ? ext.x : blockW;
            float boxH = finiteH ? ext.y : blockH;
            float xMin = -settings.pivot.x * boxW;
            float yMax = (1 - settings.pivot.y) * boxH;
            Vector2 anchor = Text.GetTextAnchorPivot(settings.textAnchor);
            float top = yMax - (boxH - blockH) * (1 - anchor.y);

            m_Verts.Clear();
            m_Characters.Clear();
            m_Lines.Clear();
            float left = float.PositiveInfinity;
            float endX = xMin + (boxW - 0) * anchor.x, endY = top;
            for (int k = 0; k < layout.Count; k++)
            {
                Line line = layout[k];
                float y = top - k * lineHeight;
                float x = xMin + (boxW - line.width) * anchor.x;
                left = Math.Min(left, x);
                m_Lines.Add(new UILineInfo { startCharIdx = line.start, height = lineHeight, topY = y, leading = 0 });
                float used = 0;
                for (int i = line.start; i < line.end; i++)
                {
                    float w = zero[i] || used + advance > line.width + 0.001f ? 0 : advance;
                    AddChar(x + used, y, w, lineHeight, settings.color);
                    used += w;
                }
                endX = x + used;
                endY = y;
            }
            if (layout.Count > 0) AddChar(endX, endY, 0, lineHeight, settings.color);
            rectExtents = layout.Count == 0 || str.Length == 0
                ? new Rect(endX, top, 0, 0)
                : new Rect(left, top - blockH, blockW, blockH);
            return true;
        }

        void AddChar(float x, float y, float width, float height, Color color)
        {
            m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = width });
            UIVertex v = UIVertex.simpleVert;
            v.color = color;
            v.position = new Vector3(x, y);
            v.uv0 = new Vector2(0, 1);
            m_Verts.Add(v);
            v.position = new Vector3(x + width, y);
            v.uv0 = new Vector2(1, 1);
            m_Verts.Add(v);
            v.position = new Vector3(x + width, y - height);
            v.uv0 = new Vector2(1, 0);
            m_Verts.Add(v);
            v.position = new Vector3(x, y - height);
            v.uv0 = new Vector2(0, 0);
            m_Verts.Add(v);
        }

        // Characters inside rich-text tags take no room.
        static bool[] ZeroWidth(string str, bool richText)
        {
            bool[] zero = new bool[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n') zero[i] = true;
                if (!richText || str[i] != '<') continue;
                int close = str.IndexOf('>', i);
                if (close < 0) continue;
                string tag = str.Substring(i + 1, close - i - 1).TrimStart('/');
                if (tag == "b" || tag == "i" || tag.StartsWith("size") || tag.StartsWith("color") || tag.StartsWith("material") || tag.StartsWith("quad"))
                    for (int j = i; j <= close; j++) zero[j] = true;
            }
            return zero;
        }

        // Splits into lines at '\n' and, when maxWidth is finite, before a word that would pass it.
        // Spaces where a line wraps stay at its end and take no room; a word longer than the line
        // stays whole on its own line.
        static List<Line> Layout(string str, bool[] zero, float advance, float maxWidth)
        {
            List<Line> lines = new List<Line>();
            int paraStart = 0;
            while (true)
            {
                int nl = str.IndexOf('\n', paraStart);
                int paraEnd = nl < 0 ? str.Length : nl;
                int lineStart = paraStart;
                float width = 0, widthBeforeSpaces = 0;
                int i = paraStart;
                while (i < paraEnd)
                {
                    bool space = str[i] == ' ';
                    int j = i;
                    float tokenWidth = 0;
                    while (j < paraEnd && (str[j] == ' ') == space)
                    {
                        if (!zero[j]) tokenWidth += advance;
                        j++;
                    }
                    if (!space && i > lineStart && width + tokenWidth > maxWidth + 0.001f)
                    {
                        lines.Add(new Line { start = lineStart, end = i, width = widthBeforeSpaces });
                        lineStart = i;
                        width = 0;
                    }
                    width += tokenWidth;
                    if (!space) widthBeforeSpaces = width;
                    i = j;
                }
                lines.Add(new Line { start = lineStart, end = nl < 0 ? paraEnd : paraEnd + 1, width = width });
                if (nl < 0) break;
                paraStart = nl + 1;
            }
            return lines;
        }
    }
}
