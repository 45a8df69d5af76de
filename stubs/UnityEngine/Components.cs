// Stand-in for UnityEngine's built-in components: Camera, colliders, renderers, Animation (Unity is not available here).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;
        public int cullingMask = -1;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            // Falls back to the first enabled camera of any tag when none is tagged MainCamera;
            // Unity returns null in that case.
            get { Camera[] all = allCameras; return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault(); }
        }
        public static Camera[] allCameras { get { return ((Camera[])FindObjectsOfType(typeof(Camera))).Where(c => c.enabled).ToArray(); } }
    }

    /// <summary>Colliders are data only: no physics runs, rays hit nothing.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];
        public Material sharedMaterial { get { return m_Materials.FirstOrDefault(); } set { m_Materials = new[] { value }; } }
        /// <summary>
        /// Gives the shared material itself, unlike Unity, which hands back a copy owned by this
        /// renderer on first access.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationState
    {
        internal bool m_Playing;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : AnimationClip.DefaultLength; } }
        internal bool Finished(WrapMode fallback)
        {
            WrapMode w = wrapMode == WrapMode.Default ? fallback : wrapMode;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return false;
            return speed >= 0f ? time >= length : time <= 0f;
        }
    }

    /// <summary>No art: every clip "plays" for its length (0.5 s of game time unless a clip says otherwise) while its object is active; Play does nothing on an inactive object.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name] { get { return State(name); } }
        /// <summary>
        /// Unknown names get a new state with a clip of that name; Unity's indexer gives null for a
        /// state it does not have.
        /// </summary>
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_States.TryGetValue(name, out AnimationState s))
                m_States[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
            return s;
        }
        public bool isPlaying { get { return m_States.Values.Any(s => s.m_Playing); } }
        public bool IsPlaying(string name) { return m_States.TryGetValue(name, out AnimationState s) && s.m_Playing; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            if (!isActiveAndEnabled) return false;
            foreach (AnimationState o in m_States.Values) if (o.name != animation) o.m_Playing = false;
            // An unknown name is created and played here, where Unity logs an error and returns
            // false.
            AnimationState s = State(animation);
            if (s == null) return false;
            if (!s.m_Playing) s.time = s.speed < 0f ? s.length : 0f;
            s.m_Playing = true;
            return true;
        }
        public void Stop() { foreach (AnimationState s in m_States.Values) s.m_Playing = false; }
        public IEnumerator GetEnumerator() { return m_States.Values.ToList().GetEnumerator(); }

        /// <summary>Advances the playing states (called by the frame loop while the object is active).</summary>
        internal void Tick(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in m_States.Values)
            {
                if (!s.m_Playing) continue;
                s.time += dt * s.speed;
                // A finished Once or Clamp state keeps its time at the end (or at 0 when
                // reversed); Unity's Once rewinds the time to the start.
                if (s.Finished(wrapMode)) { s.m_Playing = false; s.time = s.speed >= 0f ? s.length : 0f; }
            }
        }
    }
}
