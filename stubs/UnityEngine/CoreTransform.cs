// Stand-in for the engine: transforms (position, rotation and scale in a parent/child tree).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    /// <summary>Position, rotation and scale of a GameObject, relative to its parent; enumerates its children.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        /// <summary>Re-parents and keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, parentT))
                return;
            for (Transform t = p; (object)t != null; t = t.parentT)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or its children.");
                    return;
                }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if ((object)parentT != null)
                parentT.children.Remove(this);
            parentT = p;
            if ((object)p != null)
                p.children.Add(this);
            position = wp;
            rotation = wr;
            if ((object)p == null)
                ls = ws;
            else
            {
                Vector3 ps = p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if ((object)p != null && p.go.asset && !go.asset)
                Engine.MarkAsset(go);
            bool now = go.activeInHierarchy;
            if (was != now)
                Engine.ActiveChanged(go, now);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return (object)parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentT == null ? lr : parentT.rotation * lr; }
            set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return lr.eulerAngles; }
            set { lr = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Scales are multiplied component by component, ignoring parent rotation, while Unity
            // derives lossyScale from the world matrix, so the two differ once a rotated parent
            // has non-uniform scale.
            get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, point);
            return (object)parentT == null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 v = (object)parentT == null ? point : parentT.InverseTransformPoint(point);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero)
                rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                lr = lr * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
                lr = lr * q;
            else
                rotation = q * rotation;
        }

        /// <summary>Child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform cur = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in cur.children)
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string name) { return Find(name); }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, while Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// Enumerates a copy of the child list taken at the call, so reparenting inside a foreach
        /// is not seen, while Unity's enumerator reads children by index as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    /// <summary>The transform of a UI element; replaces the plain Transform when added.</summary>
    public class RectTransform : Transform
    {
    }
}
