// Stand-in for UnityEngine.Material and Shader. A shader is a name; a material keeps every value set on it
// (floats, ints, colours, vectors, textures, texture offsets, shader, render queue) and gives it back.
// HasProperty answers whether the material holds a value for that property. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        Shader() { }

        /// <summary>The shader of that name (the same object each time).</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                s_Shaders[name] = s;
            }
            return s;
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> m_Values = new Dictionary<int, object>();
        Dictionary<int, Vector2> m_Offsets = new Dictionary<int, Vector2>();
        int m_RenderQueue = -1;

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Values = new Dictionary<int, object>(source.m_Values);
            m_Offsets = new Dictionary<int, Vector2>(source.m_Offsets);
            m_RenderQueue = source.m_RenderQueue;
        }

        internal override Object CloneForInstantiate() { return new Material(this); }

        T Get<T>(int id)
        {
            object v;
            return m_Values.TryGetValue(id, out v) && v is T ? (T)v : default(T);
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

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>The queue set, else the geometry queue (2000).</summary>
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; }
            set { m_RenderQueue = value; }
        }

        public bool HasProperty(string name) { return m_Values.ContainsKey(Shader.PropertyToID(name)); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return Get<float>(nameID); }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return Get<Color>(nameID); }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_Values[nameID] = value; }
        public Vector4 GetVector(string name) { return Get<Vector4>(Shader.PropertyToID(name)); }

        public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[Shader.PropertyToID(name)] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(Shader.PropertyToID(name), out v) ? v : Vector2.zero;
        }

        /// <summary>Nothing is drawn; reports success.</summary>
        public bool SetPass(int pass) { return true; }
    }
}
