// Stand-in for the Unity engine: Graphic (colour, dirty flags, mesh rebuilt from OnPopulateMesh in the
// canvas update, cross-fades applied at once to the tint a canvas renderer would hold), Image,
// RawImage, UIVertex and VertexHelper. Nothing is drawn; the host can read the last mesh.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        /// <summary>
        /// Colour is a float Color here, while Unity's UIVertex holds a Color32 and also carries a
        /// tangent and more UV channels, so colours copied into vertices keep full float precision
        /// in this stub.
        /// </summary>
        public Color color;
        public Vector2 uv0;
        public Vector2 uv1;

        public static readonly UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            color = Color.white,
            uv0 = Vector2.zero,
            uv1 = Vector2.zero
        };
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        internal readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        internal readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        // Four corners in order (e.g. top-left, top-right, bottom-right, bottom-left), two triangles.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            for (int i = 0; i < 4; i++) m_Vertices.Add(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void Dispose() { Clear(); }
    }

    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        // Enabled graphics, for the pointer-over-UI test.
        internal static readonly List<Graphic> s_Enabled = new List<Graphic>();

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        [NonSerialized] private RectTransform m_RectTransform;
        [NonSerialized] private bool m_VertsDirty, m_MaterialDirty;
        // What Unity keeps in the CanvasRenderer: the tint that cross-fades set, multiplied with color when drawn.
        [NonSerialized] internal Color m_CrossFadeColor = Color.white;
        [NonSerialized] internal readonly List<UIVertex> m_LastVertices = new List<UIVertex>();

        protected Graphic() { }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        // The nearest enabled canvas above (or on) this object.
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        internal Canvas rootCanvas
        {
            get
            {
                Canvas root = null;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) root = c;
                }
                return root;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender || !IsActive()) return;
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        public virtual void LayoutComplete() { }

        public virtual void GraphicUpdateComplete() { }

        /// <summary>
        /// Only OnPopulateMesh fills the mesh, and the result goes nowhere but m_LastVertices.
        /// Unity also runs the object's mesh-modifier components on the mesh before handing it to
        /// the canvas renderer.
        /// </summary>
        protected virtual void UpdateGeometry()
        {
            using (VertexHelper vh = new VertexHelper())
            {
                Rect r = rectTransform.rect;
                if (r.width >= 0 && r.height >= 0) OnPopulateMesh(vh);
                m_LastVertices.Clear();
                m_LastVertices.AddRange(vh.m_Vertices);
            }
        }

        /// <summary>
        /// This body is empty here. Unity passes the material for rendering and the main texture to
        /// the canvas renderer.
        /// </summary>
        protected virtual void UpdateMaterial() { }

        // The default mesh: one quad over the rect in this graphic's color.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // No pixel snapping: nothing is rendered.
        public Vector2 PixelAdjustPoint(Vector2 point) { return point; }

        /// <summary>
        /// This always returns the plain rect. Unity snaps it to whole pixels when the canvas is
        /// pixel perfect and not in world space.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        // Applies the final colour at once, whatever the duration.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color c = m_CrossFadeColor;
            if (useRGB)
            {
                c.r = targetColor.r;
                c.g = targetColor.g;
                c.b = targetColor.b;
            }
            if (useAlpha) c.a = targetColor.a;
            m_CrossFadeColor = c;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1, 1, 1, alpha), duration, ignoreTimeScale, true, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Enabled.Contains(this)) s_Enabled.Add(this);
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if (!gameObject.activeInHierarchy) return;
            SetVerticesDirty();
            if (!CanvasUpdateRegistry.IsRebuildingLayout()) SetLayoutDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            if (!IsActive()) return;
            SetAllDirty();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();
            SetAllDirty();
        }

        // Hit by a pointer at a screen point: enabled raycast target under an enabled canvas, the
        // point inside its rect, and no canvas group above blocking raycasts.
        internal bool IsRaycastHit(Vector2 screenPoint)
        {
            if (this == null || !isActiveAndEnabled || !raycastTarget || canvas == null) return false;
            if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint)) return false;
            // Only canvas groups are checked, and the walk never stops early. Unity also asks
            // other raycast filters on the way up, and stops at a group that ignores parent groups
            // or at a canvas that overrides sorting.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts) return false;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    [AddComponentMenu("UI/Image", 11)]
    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private Sprite m_Sprite;

        protected Image() { }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value)) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        // The sprite's size in pixels is its preferred size (100 pixels per unit on a 100 canvas).
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return m_Sprite == null ? 0 : m_Sprite.rect.width; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return m_Sprite == null ? 0 : m_Sprite.rect.height; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    [AddComponentMenu("UI/Raw Image", 12)]
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        protected RawImage() { }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (ReferenceEquals(m_Texture, value)) return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }
}
