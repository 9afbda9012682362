// Stand-in for the engine: rendering objects (no renderer here; their values are kept so a run can read them).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Shader property ids.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> names = new List<string>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    // Ids here count up from 0 in the order names are first asked for, while
                    // Unity's property ids are arbitrary integers.
                    id = names.Count;
                    ids[name] = id;
                    names.Add(name);
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (ids)
                return id >= 0 && id < names.Count ? names[id] : "#" + id;
        }
    }

    /// <summary>Image asset.</summary>
    public class Texture : Object
    {
    }

    /// <summary>2D image asset.</summary>
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and no pixels are stored, unlike Unity, which creates a
        /// texture of that size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    /// <summary>Image of a UI element.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>Text asset: its text.</summary>
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    /// <summary>Material: colours, floats and textures by property name or id.</summary>
    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }

        /// <summary>A copy of the source material.</summary>
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            colors = new Dictionary<string, Color>(colors);
            floats = new Dictionary<string, float>(floats);
            textures = new Dictionary<string, Texture>(textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.NameOf(nameID));
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.NameOf(nameID), value);
        }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }

    /// <summary>Draws its object; material gives this renderer its own copy of the shared material on first use.</summary>
    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instanced = false; }
        }

        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            instanced = false;
        }
    }

    /// <summary>Renders a mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A line through its positions.</summary>
    public class LineRenderer : Renderer
    {
        private List<Vector3> points = new List<Vector3>();

        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (points.Count > value) points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the line here, filling the new positions with zero
            // vectors, while Unity reports an index out of bounds error instead.
            if (index >= points.Count)
                positionCount = index + 1;
            points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            points = new List<Vector3>(points);
        }
    }

    /// <summary>Camera; main is the first active enabled camera tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                    if (cam.enabled && cam.CompareTag("MainCamera"))
                        return cam;
                return null;
            }
        }
    }

    /// <summary>Particle emitter: emitted particles are counted.</summary>
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public int emitted;

        public void Emit(int count)
        {
            // Only the count is kept here, while Unity spawns that many particles.
            emitted += count;
        }
    }

    /// <summary>3D text.</summary>
    public class TextMesh : Component
    {
    }
}
