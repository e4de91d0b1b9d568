// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object and asset.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string mName = string.Empty;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int GetInstanceID()
        {
            // These hashes can repeat between live objects, whereas Unity gives each live object
            // its own instance ID. Equal IDs here do not prove the same object.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        #region Unity null
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null and converts to false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
                return original.CloneAsset();

            GameObject copy = Cloner.Clone(src);
            copy.name = src.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, instantiateInWorldSpace);
            copy.EnterScene();
            if (original is Component)
                return copy.GetComponent(original.GetType());
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.name = name + "(Clone)";
            return o;
        }
        #endregion

        #region Destroy
        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            obj.DestroyNow();
        }

        /// <summary>allowDestroyingAssets only matters for assets, which the stand-in does not protect.</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            DestroyImmediate(obj);
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            // Unity keeps only root objects, with the objects under them.
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                // Only components are matched, so asking for GameObject finds nothing in this
                // stub. Unity's FindObjectOfType also returns GameObjects.
                Component c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }
        #endregion
    }

    /// <summary>The deep copy behind Instantiate: objects, components and their serialized fields.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject src)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.layer = src.layer;
            go.tag = src.tag;
            go.activeSelfField = src.activeSelf;
            map[src] = go;
            Transform t = go.transform;
            map[src.transform] = t;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (parent != null)
                t.AttachTo(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            for (int i = 0; i < src.transform.childCount; i++)
                CopyTree(src.transform.GetChild(i).gameObject, t, map);
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity serializes no dictionary: a copy keeps the one its initializer made.
                    if (f.IsInitOnly || typeof(System.Collections.IDictionary).IsAssignableFrom(f.FieldType))
                        continue;
                    // A public field marked NonSerialized is still copied here, while Unity leaves
                    // it at its initializer. A field of a class without Serializable keeps the
                    // source's reference, where Unity would not copy it.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour)
                ((Behaviour)dst).enabledField = ((Behaviour)src).enabledField;
            if (src is Collider)
                ((Collider)dst).enabled = ((Collider)src).enabled;
            src.CopyStateTo(dst);
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object n;
                return map.TryGetValue(o, out n) ? n : o;
            }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++)
                    a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is System.Collections.IList && value.GetType().IsGenericType)
            {
                System.Collections.IList src = (System.Collections.IList)value;
                System.Collections.IList n = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object e in src)
                    n.Add(Remap(e, map));
                return n;
            }
            // An object of a serializable class of the game or a plug-in is copied by value.
            Type type = value != null ? value.GetType() : null;
            if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object n = memberwiseClone.Invoke(value, null);
                foreach (FieldInfo f in SerializedFields(type))
                    f.SetValue(n, Remap(f.GetValue(value), map));
                return n;
            }
            return value;
        }
    }
}
