// Unity stand-in: Transform (hierarchy, Find/FindChild/GetChild, local and world position/rotation/scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives each Transform a parent link and a child list, and stores only local position,
    /// rotation and scale. World values are worked out on each read by walking up the parents.
    /// SetParent moves the object between its parent's list and the engine's roots, and keeps its
    /// world pose when asked.
    /// </summary>
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        public bool hasChanged;

        internal Transform() { }

        // --- hierarchy ---
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; !ReferenceEquals(t, null); t = t.parentT) if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 wsc = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this); else Engine.RemoveRoot(go);
            parentT = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this); else Engine.AddRoot(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x != 0 ? wsc.x / ps.x : wsc.x, ps.y != 0 ? wsc.y / ps.y : wsc.y, ps.z != 0 ? wsc.z / ps.z : wsc.z);
            }
            hasChanged = true;
            Engine.ParentChanged(go, wasActive);
        }
        public Transform root { get { var t = this; while (!ReferenceEquals(t.parentT, null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        public int GetSiblingIndex() => ReferenceEquals(parentT, null) ? Engine.RootIndex(go) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, unlike in Unity, where SetSiblingIndex also
            // reorders the scene's root objects.
            if (ReferenceEquals(parentT, null)) return;
            var l = parentT.children; l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; !ReferenceEquals(t, null); t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }
        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.children) if (!c.destroyed && c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) => Find(n);
        /// <summary>
        /// This enumerates a copy of the child list, so children added or removed during the loop
        /// don't change it. Unity's enumerator reads the children by index as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // --- local values ---
        public Vector3 localPosition { get => lp; set { lp = value; hasChanged = true; } }
        public Quaternion localRotation { get => lr; set { lr = value; hasChanged = true; } }
        public Vector3 localScale { get => ls; set { ls = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        // --- world values ---
        public Vector3 position
        {
            get => ReferenceEquals(parentT, null) ? lp : parentT.TransformPoint(lp);
            set => localPosition = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => ReferenceEquals(parentT, null) ? lr : parentT.rotation * lr;
            set => localRotation = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// This multiplies the local scales per axis and ignores rotation. Unity's lossyScale also
        /// takes in the skew from rotated parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => ReferenceEquals(parentT, null) ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Matrix4x4 localToWorldMatrix => ReferenceEquals(parentT, null) ? Matrix4x4.TRS(lp, lr, ls) : parentT.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) { if (relativeTo == Space.World) position += t; else position += TransformDirection(t); }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) { if (relativeTo != null) position += relativeTo.TransformDirection(t); else position += t; }
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
    }
}
