// Stand-in for UnityEngine (Unity's engine, not available here): the object model — Object, GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject — with Unity's message order and deep-copy Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects carry sequential instance ids and compare equal to null once destroyed. Destruction
    /// runs through DestroyNow: a GameObject first reports going inactive and destroys its
    /// children. It then sends each component's OnDisable and OnDestroy through EngineLoop while
    /// all components stay reachable, and only afterwards removes them and detaches. AddComponent
    /// adds required components first, fills null serialized fields with defaults and registers the
    /// component with EngineLoop. Instantiate hands off to Cloner, which builds empty copies of the
    /// whole hierarchy and maps each original to its copy. Cloner then copies serialized fields,
    /// remapping references into the hierarchy, and reports the copy as activated when it is
    /// active.
    /// </summary>
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool destroyed;
        string _name;

        public string name { get { return _name ?? ""; } set { _name = value; } }
        public int GetInstanceID() { return _id; }
        public override int GetHashCode() { return _id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow()
        {
            destroyed = true;
            if (this is ScriptableObject)
            {
                EngineLoop.Send(this, "OnDisable");
                EngineLoop.Send(this, "OnDestroy");
            }
        }
        /// <summary>
        /// Has an empty body here, while Unity keeps the target's root object alive when a new
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.AllObjects(false).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        internal bool destroying;
        internal Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            this.components.Add(_transform);
            EngineLoop.roots.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when setting a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) EngineLoop.HierarchyActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform)) _transform.BecomeRect();
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(c);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _transform.Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = _transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && EngineLoop.SendWithArg(mb, methodName, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = EngineLoop.roots.FirstOrDefault(g => !g.destroyed && g.name == parts[0] && g.activeInHierarchy);
                var t = root == null ? null : root.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return EngineLoop.AllGameObjects(false).FirstOrDefault(g => g.name == name);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return EngineLoop.AllGameObjects(false).FirstOrDefault(g => g.tag == tag); }

        internal override void DestroyNow()
        {
            if (destroyed || destroying) return;
            if (activeInHierarchy) EngineLoop.HierarchyActiveChanged(this, false);
            foreach (var child in _transform.children.ToArray()) child.gameObject.DestroyNow();
            destroying = true;
            foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            // As in the engine, every component stays reachable until each OnDestroy of the object has run.
            foreach (var c in components.ToArray()) if (!(c is Transform)) { components.Remove(c); c.destroyed = true; }
            _transform.SetParent(null, false);
            EngineLoop.roots.Remove(this);
            _transform.destroyed = true;
            destroyed = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
        public Transform transform { get { return _gameObject._transform; } }
        public new string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { _gameObject.DestroyNow(); return; }
            if (this is Behaviour b && b.enabled && _gameObject.activeInHierarchy && b.awoken) EngineLoop.Send(b, "OnDisable");
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (this is Behaviour b2 && b2.awoken) EngineLoop.Send(b2, "OnDestroy");
            else if (!(this is Behaviour)) EngineLoop.Send(this, "OnDestroy");
            if (_gameObject.destroying) return;
            _gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, startQueued;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    if (value) { EngineLoop.Send(this, "OnEnable"); EngineLoop.QueueStart(this); }
                    else EngineLoop.Send(this, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { EngineLoop.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so);
            so.name = "";
            EngineLoop.Send(so, "Awake");
            EngineLoop.Send(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Instantiate's deep copy: serialized fields are copied, references inside the copied hierarchy are remapped.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                EngineLoop.Send(copy, "Awake");
                EngineLoop.Send(copy, "OnEnable");
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original is Component c ? c.gameObject : (GameObject)original;
            var pairs = new List<(GameObject src, GameObject dst)>();
            var root = Shell(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs)
                for (int i = 0; i < src.components.Count; i++)
                    CopyFields(src.components[i], dst.components[i], map);
            if (parent != null) root.transform.SetParent(parent, worldStays);
            place?.Invoke(root.transform);
            if (root.activeInHierarchy) EngineLoop.HierarchyActiveChanged(root, true);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<(GameObject, GameObject)> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            dst.SetActiveSilently(src.activeSelf);
            dst.tag = src.tag; dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.CopyFrom(src.transform);
            if (parent != null) dst.transform.SetParent(parent, false);
            foreach (var comp in src.components)
            {
                if (comp is Transform) continue;
                var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                nc.gameObject = dst;
                dst.components.Add(nc);
                map[comp] = nc;
            }
            pairs.Add((src, dst));
            foreach (var child in src.transform.children) Shell(child.gameObject, dst.transform, map, pairs);
            foreach (var comp in dst.components) if (!(comp is Transform)) EngineLoop.ComponentRegistered(comp);
            return dst;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true) || EngineState(f))
                        && IsSerializableType(f.FieldType))
                        yield return f;
        }

        /// <summary>The engine's own components keep their serialized state in properties (Text.text, Image.sprite...).</summary>
        static bool EngineState(FieldInfo f)
        {
            return f.Name.EndsWith("k__BackingField") && f.DeclaringType.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(f.DeclaringType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>As Unity's serializer does for a new object: serialized fields of serializable classes, arrays and lists are never null.</summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 6) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var t = f.FieldType;
                var current = f.GetValue(obj);
                if (current != null && !(current is IList) && t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)) FillDefaults(current, depth + 1);
                if (current != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    var v = Activator.CreateInstance(t, true);
                    f.SetValue(obj, v);
                    if (!(v is IList)) FillDefaults(v, depth + 1);
                }
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
            FillDefaults(dst);
            if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(Copy(e, map));
                return nl;
            }
            if (t.IsValueType) return v;
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            // As Unity's serializer: a class without a parameterless constructor is made without running one.
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map);
            return n;
        }
    }
}
