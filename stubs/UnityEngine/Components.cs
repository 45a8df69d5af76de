// Stand-in for UnityEngine's built-in components: Camera, colliders, Rigidbody, renderers, audio, particles, Animation (Unity is not available here).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float depth;
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { } }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get { Camera[] all = allCameras; return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault(); }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return ((Camera[])FindObjectsOfType(typeof(Camera))).Where(c => c.enabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return WorldToViewportPoint(p); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return ViewportToWorldPoint(p); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
        public Ray ViewportPointToRay(Vector3 p) { return new Ray(ViewportToWorldPoint(p), Vector3.forward); }
        public void Render() { }
    }

    /// <summary>Colliders are data only: no physics runs, rays hit nothing.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Material material, sharedMaterial;
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default; return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
    }
    public class MeshCollider : Collider { }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows, receiveShadows;
        public int sortingOrder;
        Material[] m_Materials = new Material[0];
        public Material sharedMaterial { get { return m_Materials.FirstOrDefault(); } set { m_Materials = new[] { value }; } }
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return m_Materials; } set { materials = value; } }
        public bool isVisible { get { return false; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { }

    /// <summary>There is no sound device: a clip "plays" for its length (0 s for placeholders) unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panLevel = 1f;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
        public int priority = 128;
        float m_Until = -1f;
        bool m_Playing;
        public bool isPlaying { get { return m_Playing && (loop || Time.time < m_Until); } }
        public float time { get; set; }
        public void Play() { m_Playing = clip != null; m_Until = Time.time + (clip != null ? clip.length : 0f); }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
        bool m_Playing;
        public bool loop = true, playOnAwake = true;
        public float emissionRate = 10f, duration = 5f, startSpeed = 5f, startSize = 1f, startLifetime = 5f, playbackSpeed = 1f;
        public Color startColor = Color.white;
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool isPaused { get { return false; } }
        public int particleCount { get { return 0; } }
        public void Play() { m_Playing = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { m_Playing = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public sealed class AnimationState
    {
        internal bool m_Playing;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length { get { return clip != null ? clip.length : AnimationClip.DefaultLength; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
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
        public bool playAutomatically = true;
        public bool animatePhysics;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name] { get { return State(name); } }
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
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            if (!isActiveAndEnabled) return false;
            foreach (AnimationState o in m_States.Values) if (o.name != animation) o.m_Playing = false;
            AnimationState s = State(animation);
            if (s == null) return false;
            if (!s.m_Playing) s.time = s.speed < 0f ? s.length : 0f;
            s.m_Playing = true;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public AnimationState PlayQueued(string animation) { if (!isPlaying) Play(animation); return State(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { if (queue == QueueMode.PlayNow) Play(animation); return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public void Blend(string animation) { Play(animation); }
        public void Blend(string animation, float targetWeight) { Play(animation); }
        public void Stop() { foreach (AnimationState s in m_States.Values) s.m_Playing = false; }
        public void Stop(string name) { if (m_States.TryGetValue(name, out AnimationState s)) s.m_Playing = false; }
        public void Rewind() { foreach (AnimationState s in m_States.Values) s.time = 0f; }
        public void Rewind(string name) { if (m_States.TryGetValue(name, out AnimationState s)) s.time = 0f; }
        public void Sample() { }
        public AnimationClip GetClip(string name) { return m_States.TryGetValue(name, out AnimationState s) ? s.clip : null; }
        public void AddClip(AnimationClip c, string newName) { if (c != null) { AnimationState s = State(newName); s.clip = c; } }
        public void RemoveClip(string name) { m_States.Remove(name); }
        public void RemoveClip(AnimationClip c) { foreach (var k in m_States.Where(p => p.Value.clip == c).Select(p => p.Key).ToList()) m_States.Remove(k); }
        public int GetClipCount() { return m_States.Count; }
        public IEnumerator GetEnumerator() { return m_States.Values.ToList().GetEnumerator(); }

        /// <summary>Advances the playing states (called by the frame loop while the object is active).</summary>
        internal void Tick(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in m_States.Values)
            {
                if (!s.m_Playing) continue;
                s.time += dt * s.speed;
                if (s.Finished(wrapMode)) { s.m_Playing = false; s.time = s.speed >= 0f ? s.length : 0f; }
            }
        }
    }
}
