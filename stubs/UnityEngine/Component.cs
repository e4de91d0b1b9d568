// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField.transform; } }

        public override string name
        {
            get { return gameObjectField != null ? gameObjectField.name : base.name; }
            set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }

        /// <summary>Copies state that is not held in serialized fields when the object is instantiated.</summary>
        internal virtual void CopyStateTo(Component copy) { }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            // Destroying a Transform here destroys its whole game object. Unity refuses to destroy
            // a Transform and logs an error instead.
            if (this is Transform && !gameObjectField.destroyed)
            {
                gameObjectField.DestroyNow();
                return;
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                Engine.Disable(mb);
                if (mb.awakened)
                    Engine.Send(mb, "OnDestroy");
                Engine.StopCoroutines(mb);
            }
            gameObjectField.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                    return;
                enabledField = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !gameObjectField.InScene || !gameObjectField.activeInHierarchy)
                    return;
                if (value)
                    Engine.WakeComponent(mb);
                else
                    Engine.Disable(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; }
        }
    }

    /// <summary>
    /// Unlike Unity's MonoBehaviour, this one has no Invoke, no StopAllCoroutines and no coroutine
    /// calls by method name. It takes only IEnumerator and Coroutine handles.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, enableCalled, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(this, null, routine);
        }
    }
}
