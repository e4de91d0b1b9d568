// Stand-in for the Unity engine: the built-in components (cameras, lights, renderers, colliders,
// rigidbodies, the animator and audio). Nothing is drawn or simulated; each keeps the state the
// scripts set and read.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    public class Camera : Behaviour
    {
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
        /// <summary>
        /// Starts at the point and always runs along world +z. Unity's ray starts at the camera and
        /// goes through that pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(p, Vector3.forward); }
    }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.None;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] mMaterials = new Material[] { new Material() };

        public Material material
        {
            get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
            set { mMaterials = new Material[] { value }; }
        }

        /// <summary>
        /// material and sharedMaterial are one object here. In Unity, reading material first gives
        /// the renderer its own copy.
        /// </summary>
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
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh = new Mesh();
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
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
        /// <summary>
        /// Always 1 here; Unity gives the playing state's speed.
        /// </summary>
        public float speed { get { return 1f; } }
    }

    /// <summary>Remembers the state played and the bools set; clips come from its prefab view.</summary>
    public class Animator : Behaviour
    {
        // "name:length" pairs, comma separated, as the prefab view gives them.
        [SerializeField] string clips = string.Empty;
        RuntimeAnimatorController controller;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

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
        }

        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public void SetBool(string name, bool value) { bools[name] = value; }

        internal override void CopyStateTo(Component copy)
        {
            ((Animator)copy).state = state;
        }
    }
    #endregion

    #region Audio
    public class AudioClip : Object { }

    /// <summary>Plays nothing aloud: keeps the clip, the mute flag and whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays playing until Stop, even for a clip that does not loop. Unity clears isPlaying
        /// once such a clip reaches its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }
    #endregion
}
