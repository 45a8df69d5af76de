// Stand-in for UnityEngine's asset types and attributes: Texture, Material, Shader, AudioClip, TextAsset, AnimationClip (Unity is not available here).
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>No art: textures are blank placeholders that keep their names.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>No sound: clips are silent placeholders that keep their names.</summary>
    public sealed class AudioClip : Object { }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public class AnimationClip : Object
    {
        internal const float DefaultLength = 0.5f;
        public float length { get; set; } = DefaultLength;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
