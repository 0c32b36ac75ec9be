// Stand-in for the Unity engine: shaders, materials (colours and textures by property name),
// textures and sprites (width and height only), renderers with bounds, cameras (projection math),
// lights, canvases, colliders and a ray cast against collider bounds. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name yields a shader, created on first request and cached; Unity returns null
            // for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : default(Color); }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from a PNG file's header.
        internal static Texture2D FromFile(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            int ReadBigEndian(int offset) { return b[offset] << 24 | b[offset + 1] << 16 | b[offset + 2] << 8 | b[offset + 3]; }
            return b.Length >= 24 ? new Texture2D(ReadBigEndian(16), ReadBigEndian(20)) : new Texture2D(0, 0);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
        }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        /// <summary>
        /// Defaults to a unit box around the origin; Unity takes a renderer's bounds from its mesh
        /// or sprite.
        /// </summary>
        [SerializeField] internal Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);
        [NonSerialized] private Material[] instances;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value; instances = null; } }

        // Like Unity, the first access makes this renderer's own copies of its shared materials.
        public Material[] materials
        {
            get
            {
                if (instances == null)
                    instances = m_Materials.Select(m => new Material(m) { name = m.name + " (Instance)" }).ToArray();
                return instances;
            }
            set { instances = value; }
        }

        public Material material { get { return materials.FirstOrDefault(); } set { materials = new[] { value }; } }

        // World bounds: the local box moved and scaled by the transform.
        public Bounds bounds
        {
            // Only scale and position are applied; rotation does not change the size, unlike
            // Unity, whose world bounds enclose the rotated box.
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(Mathf.Abs(s.x * m_LocalBounds.size.x), Mathf.Abs(s.y * m_LocalBounds.size.y), Mathf.Abs(s.z * m_LocalBounds.size.z));
                return new Bounds(transform.TransformPoint(m_LocalBounds.center), size);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        // As in Unity, a new line has two points.
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };
        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float nearClipPlane = 0.3f;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                GameObject g = Engine.roots.SelectMany(r => Engine.Descendants(r, false))
                    .FirstOrDefault(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled);
                return g != null ? g.GetComponent<Camera>() : null;
            }
        }

        float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float aspect { get { return Screen.height == 0 ? 1 : (float)Screen.width / Screen.height; } }

        Vector3 ViewDirection(Vector3 screen)
        {
            float nx = 2 * screen.x / Screen.width - 1, ny = 2 * screen.y / Screen.height - 1;
            return new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, transform.rotation * ViewDirection(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (v.z == 0) return new Vector3(0, 0, 0);
            float nx = v.x / (v.z * tanHalf * aspect), ny = v.y / (v.z * tanHalf);
            return new Vector3((nx + 1) * Screen.width / 2, (ny + 1) * Screen.height / 2, v.z);
        }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public Bounds bounds
        {
            // Uses the renderer's bounds, or an empty box at the position; Unity uses the
            // collider's own shape and size.
            get { Renderer r = GetComponent<Renderer>(); return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Tests axis-aligned bounds with no distance limit and ignores layers; Unity tests
        /// collider shapes and by default skips the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (GameObject g in Engine.roots.SelectMany(r => Engine.Descendants(r, false)).ToArray())
            {
                Collider c = g.GetComponent<Collider>();
                if (c == null || !c.enabled || !g.activeInHierarchy) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
