// Stand-in for UnityEngine (Unity's engine, not available here): Transform and RectTransform — the hierarchy,
// local/world position, rotation and scale, and RectTransform's anchors, pivot and rect (no layout pass).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            var old = _parent;
            if (_parent != null) _parent.children.Remove(this);
            else EngineLoop.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.destroyed) EngineLoop.roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) EngineLoop.HierarchyActiveChanged(gameObject, !wasActive);
            foreach (var t in new[] { old, p }) if (t != null) ChildrenChanged(t);
        }
        static void ChildrenChanged(Transform t)
        {
            foreach (var mb in t.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) EngineLoop.Send(mb, "OnTransformChildrenChanged");
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public int GetSiblingIndex() { return _parent == null ? EngineLoop.roots.IndexOf(gameObject) : _parent.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A transform without a parent keeps its place and its index does not change in this
            // stub; Unity's SetSiblingIndex also reorders root objects within their scene.
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                cur = part == ".." ? cur._parent : cur.children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return gameObject;
            foreach (var c in children.ToArray())
                foreach (var g in c.Walk(includeInactive)) yield return g;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get { var s = localScale; var p = _parent == null ? Vector3.one : _parent.lossyScale; return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z); }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        internal virtual void CopyFrom(Transform src)
        {
            localPosition = src.localPosition; localRotation = src.localRotation; localScale = src.localScale;
        }

        internal void BecomeRect()
        {
            var rt = new RectTransform();
            rt.gameObject = gameObject;
            rt.CopyFrom(this);
            rt._parent = _parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = rt;
            foreach (var c in children) { c._parent = rt; rt.children.Add(c); }
            int i = gameObject.components.IndexOf(this);
            gameObject.components[i] = rt;
            gameObject._transform = rt;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }
        Vector2 AnchorReference(Vector2 aMin, Vector2 aMax, Vector2 piv)
        {
            var pr = ParentRect;
            var a = new Vector2(Mathf.Lerp(aMin.x, aMax.x, piv.x), Mathf.Lerp(aMin.y, aMax.y, piv.y));
            return new Vector2(pr.xMin + pr.width * a.x, pr.yMin + pr.height * a.y);
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(_anchorMin, _anchorMax, _pivot); }
            set { var r = AnchorReference(_anchorMin, _anchorMax, _pivot); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Vector2 anchorMin { get { return _anchorMin; } set { var a = anchoredPosition; _anchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { var a = anchoredPosition; _anchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get { return _pivot; } set { var a = anchoredPosition; _pivot = value; anchoredPosition = a; } }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = new Vector2(pr.width * (_anchorMax.x - _anchorMin.x) + sizeDelta.x, pr.height * (_anchorMax.y - _anchorMin.y) + sizeDelta.y);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, _pivot); }
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - _pivot); }
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            var m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) corners[i] = m.MultiplyPoint3x4(corners[i]);
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r) { _anchorMin = r._anchorMin; _anchorMax = r._anchorMax; _pivot = r._pivot; sizeDelta = r.sizeDelta; }
        }
    }
}
