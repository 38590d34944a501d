// Stand-in for the Unity engine: transforms, box physics, input, PlayerPrefs, materials, camera, audio, UI and scenes.
// Renderer, material, camera and audio are only held, never drawn or heard; the physics is box overlaps, rays and gravity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal override void OnCloned() => m_Children = new List<Transform>(m_Children);

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => m_Parent;
            // localScale is left unchanged here, whereas Unity's parent setter also adjusts it to
            // keep the world scale as far as it can.
            set
            {
                var p = position;
                var r = rotation;
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                value?.m_Children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => m_Parent ? m_Parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = m_Parent ? m_Parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => m_Parent ? m_Parent.rotation * localRotation : localRotation;
            set => localRotation = (m_Parent ? Quaternion.Inverse(m_Parent.rotation) : Quaternion.identity) * value.normalized;
        }

        public int childCount => m_Children.Count;
        public Vector3 lossyScale => m_Parent ? Vector3.Scale(m_Parent.lossyScale, localScale) : localScale;

        public Vector3 TransformPoint(Vector3 p)
        {
            p = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return m_Parent ? m_Parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            p = Quaternion.Inverse(localRotation) * ((m_Parent ? m_Parent.InverseTransformPoint(p) : p) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Translate(float x, float y, float z, Space relativeTo) =>
            position += relativeTo == Space.Self ? TransformDirection(new Vector3(x, y, z)) : new Vector3(x, y, z);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            min = c - s;
            max = c + s;
        }
    }

    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public float maxAngularVelocity = 7;
        public Vector3 velocity, angularVelocity;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The change lands at once, scaled by Time.deltaTime; Unity applies the torque at its
            // next physics step, using the fixed timestep.
            angularVelocity += transform.TransformDirection(torque) * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> s_Pairs = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Live() => Engine.s_Components.OfType<BoxCollider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();

        // Hits enabled box colliders, leaving out any that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var d = direction.normalized;
            foreach (var c in Live())
            {
                c.Bounds(out var min, out var max);
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= origin[i] >= min[i] && origin[i] <= max[i];
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            far = -1;
                        continue;
                    }
                    float a = (min[i] - origin[i]) / d[i], b = (max[i] - origin[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (!inside && near <= far)
                    return true;
            }
            return false;
        }

        // Gravity, then trigger enter and exit between overlapping boxes of which one is a trigger and one has a Rigidbody.
        internal static void Step(float dt)
        {
            // Only velocity moves a body in this stub: no box stops it and angularVelocity never
            // turns it, while Unity's solid colliders block bodies and its angular velocity
            // rotates them.
            foreach (var rb in Engine.s_Components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList())
            {
                if (rb.useGravity)
                    rb.velocity += new Vector3(0, -9.81f * dt, 0);
                if (rb.velocity.magnitude > 0)
                    rb.transform.position += rb.velocity * dt;
            }
            var cols = Live();
            var bounds = cols.Select(c => { c.Bounds(out var min, out var max); return (min, max, body: (bool)c.GetComponent<Rigidbody>()); }).ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && (bounds[i].body || bounds[j].body) && Overlap(bounds[i], bounds[j]))
                        now.Add((cols[i], cols[j]));
            foreach (var p in now.Where(p => !s_Pairs.Contains(p)).ToList())
                Touch(p, "OnTriggerEnter");
            foreach (var p in s_Pairs.Where(p => !now.Contains(p)).ToList())
                Touch(p, "OnTriggerExit");
            s_Pairs = now;
        }

        static bool Overlap((Vector3 min, Vector3 max, bool) a, (Vector3 min, Vector3 max, bool) b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] - 1e-3f || b.min[i] >= a.max[i] - 1e-3f)
                    return false;
            return true;
        }

        // To the scripts, still there, of both objects.
        static void Touch((BoxCollider a, BoxCollider b) p, string message)
        {
            foreach (var s in p.a.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                Engine.Send(s, message, p.b);
            foreach (var s in p.b.gameObject.m_Components.OfType<MonoBehaviour>().ToList())
                Engine.Send(s, message, p.a);
        }
    }

    public enum KeyCode { E, R, UpArrow, DownArrow, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        public static Touch[] touches = new Touch[0];

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        /// <summary>The host presses (down on the next frame) or releases a key.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
                s_Down.Add(key);
            else if (!held)
                s_Held.Remove(key);
        }

        internal static void EndFrame() => s_Down.Clear();

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            touches = new Touch[0];
        }
    }

    /// <summary>Kept in a small file in the user's data folder, as Unity keeps them; the host may point path elsewhere.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "PlayerPrefs.txt");
        static Dictionary<string, int> s_Values;
        static string s_LoadedFrom;

        static Dictionary<string, int> Values
        {
            get
            {
                if (s_LoadedFrom != path)
                {
                    s_LoadedFrom = path;
                    s_Values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Every SetInt and DeleteAll writes the file at once; Unity keeps changes in memory
            // until PlayerPrefs.Save or application quit.
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, s_Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class Shader : Object
    {
        static readonly HashSet<string> s_Declared = new HashSet<string>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>The host declares the shaders that Find can find.</summary>
        public static void Declare(string name) => s_Declared.Add(name);
        public static Shader Find(string name) => s_Declared.Contains(name) ? new Shader { name = name } : null;

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out var id))
                s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(Shader.PropertyToID(name), out var v) ? v : 0;
        public void SetTextureOffset(string name, Vector2 value) => m_Offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => m_Offsets.TryGetValue(name, out var v) ? v : default;
    }

    public class Renderer : Component
    {
        Material m_Material;
        bool m_Own;

        // Like Unity's, the first read gives this renderer a material of its own.
        public Material material
        {
            get
            {
                if (!m_Own)
                    m_Material = m_Material ? new Material(m_Material) : new Material((Shader)null);
                m_Own = true;
                return m_Material;
            }
        }

        internal override void OnCloned() => m_Own = false;
    }

    public class MeshRenderer : Renderer { }
    public class Animator : Behaviour { }
    public class CanvasGroup : Component { public float alpha = 1; }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("[audio] plays " + clip?.name);
    }

    public static class DynamicGI
    {
        /// <summary>
        /// requests is not a Unity member; it counts UpdateEnvironment calls, which here only log a
        /// line.
        /// </summary>
        public static int requests { get; internal set; }

        public static void UpdateEnvironment()
        {
            requests++;
            Console.WriteLine("[lighting] environment update requested");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here unless the host sets it, whereas Unity reports the actual screen.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action m_Calls;
        public void AddListener(Action call) => m_Calls += call;
        public void Invoke() => m_Calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

        /// <summary>The host registers the code that builds a scene under its name.</summary>
        public static void Register(string sceneName, Action build) => s_Scenes[sceneName] = build;

        // Swaps the loaded objects for the named scene; an unknown name is an error and changes nothing.
        public static void LoadScene(string sceneName)
        {
            if (!s_Scenes.TryGetValue(sceneName ?? "", out var build))
            {
                Console.WriteLine("Error: Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // The swap finishes within this call; Unity's LoadScene completes the load on the next
            // frame.
            Engine.UnloadScene();
            build();
        }
    }
}
