// Stand-in for UnityEngine (Unity's engine, not available here): rendering, audio and 2D physics as plain state.
// Nothing is drawn or played; textures hold pixels, meshes hold vertices, Graphics and AudioSource record calls,
// and Physics2D finds overlaps of box colliders and casts lines against them for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rendering, audio and 2D physics are kept here as state that code can inspect, and
    /// nothing reaches a GPU or a speaker. Physics2D sees only BoxCollider2D. Simulate must run
    /// once per frame to send collision messages, and ResetState clears the remembered contacts.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Does nothing in this stub, whereas Unity uploads the pixels set so far to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>Reads the screen: the stand-in renders nothing, so the pixels read are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }
        /// <summary>Keeps the encoded bytes and reads a PNG's size from its header (no decoding of pixels), or the size
        /// and pixels of what EncodeToJPG wrote.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8) return false;
            encoded = data;
            int w = BitConverter.ToInt32(data, 0), h = BitConverter.ToInt32(data, 4);
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                pixels = new Color[width * height];
            }
            else if (w >= 0 && h >= 0 && data.Length == 8 + 4L * w * h)
            {
                width = w; height = h;
                pixels = Enumerable.Range(0, w * h).Select(i => (Color)new Color32(data[8 + 4 * i], data[9 + 4 * i], data[10 + 4 * i], data[11 + 4 * i])).ToArray();
            }
            // Returns true for any data of eight or more bytes, even when it matched neither
            // format and the size and pixels stay as they were; Unity returns false on data it
            // cannot decode.
            return true;
        }
        internal byte[] encoded;
        /// <summary>A plain byte dump standing in for the JPG encoder: size first, then RGBA bytes.</summary>
        public byte[] EncodeToJPG(int quality = 75) { return Encode(); }
        /// <summary>
        /// EncodeToJPG's quality argument is ignored, so the output is the same at any setting.
        /// </summary>
        byte[] Encode()
        {
            var bytes = new List<byte>(BitConverter.GetBytes(width).Concat(BitConverter.GetBytes(height)));
            foreach (var p in pixels) { Color32 c = p; bytes.Add(c.r); bytes.Add(c.g); bytes.Add(c.b); bytes.Add(c.a); }
            return bytes.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pixelsPerUnit is ignored and pivot is kept as passed, whereas Unity's Sprite.pivot
            // gives the pivot in pixels.
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a Shader, where Unity gives null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public void Clear() { props.Clear(); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        MaterialPropertyBlock block;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block = properties; }
        public MaterialPropertyBlock propertyBlock { get { return block; } }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Falls back to any camera when none is tagged MainCamera; Unity gives null then.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// Uses the screen size even when targetTexture is set, while Unity uses the camera's pixel
        /// rect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>Orthographic mapping: the camera's view is orthographicSize high and sits at its position.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = transform.InverseTransformPoint(p);
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            return new Vector3(local.x / unitsPerPixel + Screen.width / 2f, local.y / unitsPerPixel + Screen.height / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, p.z));
        }
    }

    /// <summary>Records the draw calls made; nothing is rendered.</summary>
    public static class Graphics
    {
        public static int drawCalls { get; private set; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { drawCalls++; }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { drawCalls++; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public sealed class AudioClip : Object { }

    /// <summary>Plays nothing: keeps the clips asked for, in order.</summary>
    public sealed class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never returns to false here; Unity clears it when the clip ends.
        /// </summary>
        public void Play() { if (clip != null) { played.Add(clip); isPlaying = true; } }
        public void PlayOneShot(AudioClip c) { if (c != null) played.Add(c); }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Light2D" };
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>The box's corners in world space.</summary>
        internal Vector2[] WorldCorners()
        {
            var h = size / 2;
            var m = transform.localToWorldMatrix;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(c => (Vector2)m.MultiplyPoint3x4(c + offset)).ToArray();
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
    }

    /// <summary>
    /// Box colliders only: each frame, overlapping boxes of which one has a Rigidbody2D get OnCollisionEnter2D,
    /// OnCollisionStay2D and OnCollisionExit2D; LinecastAll clips the segment against each box.
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static IEnumerable<BoxCollider2D> Boxes() { return Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.isActiveAndEnabled); }

        /// <summary>
        /// minDepth and maxDepth are ignored, and only BoxCollider2D boxes can be hit.
        /// </summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var box in Boxes())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var inv = box.transform.worldToLocalMatrix;
                Vector2 a = (Vector2)inv.MultiplyPoint3x4(start) - box.offset, b = (Vector2)inv.MultiplyPoint3x4(end) - box.offset;
                var h = box.size / 2;
                float t0 = 0, t1 = 1;
                if (!Clip(a.x, b.x - a.x, -h.x, h.x, ref t0, ref t1) || !Clip(a.y, b.y - a.y, -h.y, h.y, ref t0, ref t1)) continue;
                var p = Vector2.Lerp(start, end, t0);
                hits.Add(new RaycastHit2D { collider = box, point = p, fraction = t0, distance = Vector2.Distance(start, p) });
            }
            return hits.OrderBy(x => x.fraction).ToArray();
        }

        static bool Clip(float origin, float dir, float min, float max, ref float t0, ref float t1)
        {
            if (Mathf.Abs(dir) < 1e-9f) return origin >= min && origin <= max;
            float a = (min - origin) / dir, b = (max - origin) / dir;
            if (a > b) { var t = a; a = b; b = t; }
            t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }

        /// <summary>Sends the collision messages for this frame's overlaps.</summary>
        internal static void Simulate()
        {
            var boxes = Boxes().ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                    if ((boxes[i].attachedRigidbody != null || boxes[j].attachedRigidbody != null) && Overlap(boxes[i].WorldCorners(), boxes[j].WorldCorners()))
                        now.Add((boxes[i], boxes[j]));
            foreach (var pair in now) Notify(pair, touching.Contains(pair) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Notify(pair, "OnCollisionExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify((BoxCollider2D a, BoxCollider2D b) pair, string message)
        {
            if (!pair.a || !pair.b) return;
            pair.a.SendMessage(message, new Collision2D { collider = pair.b, otherCollider = pair.a }, SendMessageOptions.DontRequireReceiver);
            pair.b.SendMessage(message, new Collision2D { collider = pair.a, otherCollider = pair.b }, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Vector2[] p, Vector2[] q)
        {
            foreach (var poly in new[] { p, q })
                for (int i = 0; i < 4; i++)
                {
                    var e = poly[(i + 1) % 4] - poly[i];
                    var axis = new Vector2(-e.y, e.x);
                    float pMin = p.Min(v => Vector2.Dot(v, axis)), pMax = p.Max(v => Vector2.Dot(v, axis));
                    float qMin = q.Min(v => Vector2.Dot(v, axis)), qMax = q.Max(v => Vector2.Dot(v, axis));
                    if (pMax < qMin || qMax < pMin) return false;
                }
            return true;
        }

        internal static void ResetState() { touching.Clear(); }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            // Always returns true; Unity returns false when the ray from the screen point misses
            // the rectangle's plane.
            return true;
        }
    }
}
