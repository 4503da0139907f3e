// Stand-in for the Unity engine: cameras, renderers, materials, textures, particles and colliders. Nothing is
// drawn: each keeps the values set on it. Camera has a plain projection; Physics.Raycast hits only the colliders
// that are in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// New cameras here are orthographic; one added in Unity starts in perspective.
        /// </summary>
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The enabled camera tagged MainCamera; the scene has one as the engine's default scene does.
        public static Camera main
        {
            get
            {
                foreach (Object o in EngineLoop.SceneObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                // With no enabled MainCamera this makes a new tagged camera object; Unity's
                // Camera.main gives null instead.
                GameObject go = new GameObject("Main Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        /// <summary>
        /// Unity's Camera.current is the camera now rendering and null otherwise; here it is main.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                // Disabled cameras are included here; Unity's allCameras lists only enabled ones.
                foreach (Object o in EngineLoop.SceneObjectsOfType(typeof(Camera))) list.Add((Camera)o);
                return list.ToArray();
            }
        }

        public float pixelWidth { get { return Screen.width * rect.width; } }
        public float pixelHeight { get { return Screen.height * rect.height; } }
        public float aspect { get { return pixelWidth / pixelHeight; } }

        float HalfHeightAt(float depthValue)
        {
            return orthographic ? orthographicSize : depthValue * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeightAt(local.z);
            if (half == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (2f * half * aspect), 0.5f + local.y / (2f * half), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = HalfHeightAt(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(rect.x * Screen.width + position.x * pixelWidth, rect.y * Screen.height + position.y * pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader; Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] bytes)
        {
            // Only stores the bytes and succeeds on any non-empty array; Unity decodes the image
            // and resizes the texture to it.
            data = bytes;
            return bytes != null && bytes.Length > 0;
        }

        /// <summary>
        /// Gives back the stored bytes rather than encoding pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() { return data ?? new byte[0]; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public Texture mainTexture { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        /// <summary>
        /// True only for colors set on this material; Unity asks the shader whether it has the
        /// property.
        /// </summary>
        public bool HasProperty(string propertyName) { return colors.ContainsKey(propertyName); }
    }

    public class Renderer : Component
    {
        Material materialField;
        bool enabledField = true;

        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unity's isVisible needs some camera to see the renderer; here enabled and active
        /// suffice.
        /// </summary>
        public bool isVisible { get { return enabledField && gameObject.activeInHierarchy; } }

        // Reading material gives this renderer its own copy of the shared one, as in the engine.
        public Material material
        {
            get
            {
                if (materialField == null)
                {
                    materialField = sharedMaterial != null ? new Material(sharedMaterial) : new Material { name = "Default-Material" };
                    sharedMaterial = materialField;
                }
                return materialField;
            }
            set { materialField = value; sharedMaterial = value; }
        }

        /// <summary>
        /// Only the first material is kept; Unity keeps every material of the array.
        /// </summary>
        public Material[] materials { get { return new Material[] { material }; } set { if (value.Length > 0) material = value[0]; } }
        public Material[] sharedMaterials { get { return sharedMaterial == null ? new Material[0] : new Material[] { sharedMaterial }; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public float time { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool playOnAwake { get; set; }
        public bool loop { get; set; }
        public float duration { get; set; }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true;
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
        }
        /// <summary>
        /// After Pause, isStopped is true here; in Unity a paused system is neither playing nor
        /// stopped.
        /// </summary>
        public void Pause() { playing = false; }
        public void Clear() { }
    }

    public class Collider : Component
    {
        bool enabledField = true;

        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        public bool isTrigger { get; set; }

        // Distance along the ray to this collider, or a negative number when the ray misses.
        internal virtual float Intersect(Ray ray) { return -1f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override float Intersect(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) / 2f;
                if (Mathf.Abs(d[i]) < 1E-08f)
                {
                    if (o[i] < -half || o[i] > half) return -1f;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            if (tMax < Mathf.Max(tMin, 0f)) return -1f;
            // An origin inside the box hits at distance 0 here, which Unity's Raycast does not
            // report.
            Vector3 local = o + center + d * Mathf.Max(tMin, 0f);
            return Vector3.Distance(ray.origin, transform.TransformPoint(local));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override float Intersect(Ray ray)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return -1f;
            float sq = Mathf.Sqrt(disc);
            float t = -b - sq;
            // A ray starting inside the sphere hits its far side here; Unity's Raycast skips
            // colliders holding the ray's origin.
            if (t < 0f) t = -b + sq;
            return t;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Object o in EngineLoop.SceneObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Intersect(ray);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) };
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, float.PositiveInfinity); }
    }
}
