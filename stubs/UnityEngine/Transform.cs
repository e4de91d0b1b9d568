// Stand-in for the Unity engine: Transform, with parent and children in order and real maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform mParent;
        readonly List<Transform> children = new List<Transform>();

        Vector3 mPos = Vector3.zero;
        Quaternion mRot = Quaternion.identity;
        Vector3 mScale = Vector3.one;

        public Vector3 localPosition { get { return mPos; } set { mPos = value; } }
        public Quaternion localRotation { get { return mRot; } set { mRot = value; } }
        public Vector3 localScale { get { return mScale; } set { mScale = value; } }

        #region Hierarchy
        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.mParent != null)
                    t = t.mParent;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Iterates a copy of the child list, so reparenting children inside a foreach skips
            // none of them. Unity's enumerator reads the live children by index and can skip some.
            return new List<Transform>(children).GetEnumerator();
        }

        /// <summary>Finds a child by name or path; inactive children are found too.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            GameObject go = gameObject;
            bool wasInScene = go.InScene, wasActive = go.activeInHierarchy;
            if (mParent != null)
                Detach();
            else if (go.rootInScene)
                Engine.RemoveRoot(go);
            if (p != null)
                AttachTo(p);
            else if (wasInScene)
            {
                go.rootInScene = true;
                Engine.AddRoot(go);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = mParent != null ? mParent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowInScene = go.InScene, nowActive = go.activeInHierarchy;
            if (wasInScene && wasActive && !(nowInScene && nowActive))
                Engine.Sleep(go);
            else if (nowInScene && nowActive && !(wasInScene && wasActive))
                Engine.Wake(go);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        internal void AttachTo(Transform p)
        {
            mParent = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            mParent.children.Remove(this);
            mParent = null;
        }
        #endregion

        #region World space
        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir);
        }
        #endregion
    }
}
