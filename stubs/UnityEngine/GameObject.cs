// Stand-in for the Unity engine: GameObject, the node of the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Models a Unity GameObject as a node that holds its components and a Transform for the
    /// hierarchy. An object counts as in the scene only when its root is marked rootInScene. The
    /// public constructor enters the scene at once, and SetActive, AddComponent and DestroyNow pass
    /// activation changes to Engine's Wake and Sleep. Component lookups, Find and
    /// FindGameObjectWithTag search this hierarchy or the Engine's roots.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keepOnLoad;
        // Set on a root object that belongs to the scene; prefabs and objects being built are outside it.
        internal bool rootInScene;
        Transform mTransform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
            EnterScene();
        }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            mTransform = new Transform();
            AttachComponent(mTransform);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField)
                        return false;
                return true;
            }
        }

        internal bool InScene
        {
            get { return !destroyed && mTransform.root.gameObject.rootInScene; }
        }

        #region Scene
        /// <summary>Puts a detached hierarchy into the scene and wakes what is active in it.</summary>
        internal void EnterScene()
        {
            if (mTransform.parent == null)
            {
                rootInScene = true;
                Engine.AddRoot(this);
            }
            if (InScene)
                Engine.Wake(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;
            if (!value)
            {
                bool was = activeInHierarchy && InScene;
                activeSelfField = false;
                if (was)
                    Engine.Sleep(this);
            }
            else
            {
                activeSelfField = true;
                if (activeInHierarchy && InScene)
                    Engine.Wake(this);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            for (int i = mTransform.childCount - 1; i >= 0; i--)
                mTransform.GetChild(i).gameObject.DestroyNow();
            if (activeInHierarchy && InScene)
                Engine.Sleep(this);
            foreach (Component c in components.ToArray())
                if (!(c is Transform))
                    c.DestroyNow();
            mTransform.destroyed = true;
            if (mTransform.parent != null)
                mTransform.Detach();
            if (rootInScene)
                Engine.RemoveRoot(this);
            destroyed = true;
        }
        #endregion

        #region Components
        internal void AttachComponent(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (InScene && activeInHierarchy)
                Engine.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component c = GetComponent(type);
            if (c != null)
                return c;
            for (int i = 0; i < mTransform.childCount; i++)
            {
                c = mTransform.GetChild(i).gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            for (int i = 0; i < mTransform.childCount; i++)
                mTransform.GetChild(i).gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// This search does not check whether each object is active. Unity's GetComponentInParent
        /// without includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }
        #endregion

        #region Find
        /// <summary>Finds an active scene object by name, or by a path with '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != first || !root.activeSelf)
                        continue;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }
        #endregion
    }
}
