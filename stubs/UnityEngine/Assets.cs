// Stand-in for Unity's asset types (text, textures, sound, animation, materials, font style); art is blank.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            bytes = data;
        }

        public byte[] bytes { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class Material : Object
    {
        /// <summary>
        /// HasProperty answers from this table, not from a shader as in Unity; the table starts
        /// with _MainTex and _Color and gains any name SetColor is given.
        /// </summary>
        readonly Dictionary<string, object> m_props = new Dictionary<string, object> { { "_MainTex", null }, { "_Color", Color.white } };

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            m_props = new Dictionary<string, object>(source.m_props);
        }

        public int renderQueue = 2000;

        public Texture mainTexture
        {
            get { return (Texture)m_props["_MainTex"]; }
            set { m_props["_MainTex"] = value; }
        }

        public bool HasProperty(string propertyName)
        {
            return m_props.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color color)
        {
            m_props[propertyName] = color;
        }
    }
}
