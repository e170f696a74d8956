// Stand-in for Unity's state-only components: colliders, renderers, particles, audio, animation, terrain (engine not available here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        /// <summary>
        /// A plain Collider here reports a zero-size box at its position.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 lo = Vector3.one * float.PositiveInfinity, hi = Vector3.one * float.NegativeInfinity;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z));
                    lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                    hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material m_instance;

        public Material material
        {
            get
            {
                if (sharedMaterial != null && m_instance != sharedMaterial)
                    sharedMaterial = m_instance = new Material(sharedMaterial);
                return sharedMaterial;
            }
            set { sharedMaterial = m_instance = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        float startWidth, endWidth;
        Vector3[] positions = new Vector3[0];

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth, endWidth;
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                ps.playing = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                ps.playing = false;
        }

        public void Clear()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float panLevel = 1f;
        public float pitch = 1f;
        bool playing;

        public void Play()
        {
            // Only a flag is set, true if a clip is assigned; nothing sounds, unlike Unity.
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// The clip and volume are ignored, so nothing plays, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        string state;
        float normalizedTime;

        /// <summary>
        /// Only the state name and time are kept; the layer is ignored and nothing animates.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// No code here fills clips, so the indexer gives null for every name and Play returns
        /// false.
        /// </summary>
        AnimationClip[] clips = new AnimationClip[0];
        Dictionary<string, AnimationState> states;
        AnimationState playing;

        public AnimationState this[string name]
        {
            get
            {
                if (states == null)
                    states = clips.Where(c => c != null).ToDictionary(c => c.name, c => new AnimationState { name = c.name, clip = c });
                AnimationState s;
                return states.TryGetValue(name, out s) ? s : null;
            }
        }

        public bool Play(string animation)
        {
            playing = this[animation];
            return playing != null;
        }
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get { return (Terrain)Object.FindObjectOfType(typeof(Terrain)); }
        }

        public float SampleHeight(Vector3 worldPosition)
        {
            // Always 0 here, where Unity samples the terrain's heightmap.
            return 0f;
        }
    }
}
