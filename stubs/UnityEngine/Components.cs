// Stand-in for the Unity engine: the built-in components (cameras, lights, renderers, colliders,
// rigidbodies, the animator and audio). Nothing is drawn or simulated; each keeps the state the
// scripts set and read.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        // World and screen are the same space here.
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return WorldToViewportPoint(p); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return ViewportToWorldPoint(p); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
    }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.None;
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [SerializeField] Material[] mMaterials = new Material[] { new Material() };

        public Material material
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { mMaterials = new Material[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return mMaterials; }
            set { mMaterials = value; }
        }

        public Material[] sharedMaterials
        {
            get { return mMaterials; }
            set { mMaterials = value; }
        }

        internal override void CopyStateTo(Component copy)
        {
            Material[] m = new Material[mMaterials.Length];
            for (int i = 0; i < m.Length; i++)
                m[i] = mMaterials[i] != null ? new Material(mMaterials[i]) : null;
            ((Renderer)copy).mMaterials = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh = new Mesh();

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity = Vector3.zero;
        public float mass = 1f;

        public void AddForce(Vector3 force)
        {
            velocity += force / mass;
        }
    }

    #region Animation
    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        internal float stateLength;

        public float speed { get { return 1f; } }
        public float length { get { return stateLength; } }
        public float normalizedTime { get { return 0f; } }
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Remembers the state played and the parameters set; clips come from its prefab view.</summary>
    public class Animator : Behaviour
    {
        // "name:length" pairs, comma separated, as the prefab view gives them.
        [SerializeField] string clips = string.Empty;
        RuntimeAnimatorController controller;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public bool applyRootMotion;

        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (controller == null)
                {
                    controller = new RuntimeAnimatorController();
                    List<AnimationClip> list = new List<AnimationClip>();
                    foreach (string pair in clips.Split(','))
                    {
                        string[] p = pair.Trim().Split(':');
                        if (p[0].Length == 0)
                            continue;
                        AnimationClip c = new AnimationClip();
                        c.name = p[0];
                        c.length = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 1f;
                        list.Add(c);
                    }
                    controller.animationClips = list.ToArray();
                }
                return controller;
            }
            set { controller = value; }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.state = state;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                if (c.name == state)
                    info.stateLength = c.length;
            return info;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }

        internal override void CopyStateTo(Component copy)
        {
            ((Animator)copy).state = state;
        }
    }
    #endregion

    #region Audio
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    /// <summary>Plays nothing aloud: keeps the clip, the mute flag and whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        bool playing;

        public bool isPlaying { get { return playing && clip != null; } }

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }
    #endregion

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public float duration = 1f;

        public void Play() { playing = true; }
        public void Play(bool withChildren) { playing = true; }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { playing = false; }
        public void Clear() { }
    }
}
