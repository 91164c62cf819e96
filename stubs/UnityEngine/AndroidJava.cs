// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy/Runnable over JNI) and the Android classes
// the game names: a small Java side of plain C# classes, each registered under its Java name with [JavaClass].
// Members are found by Java name and argument count; Java calls listeners and runnables on the Android UI thread,
// a thread of its own as on a device (not Unity's main thread).
// A further Java class is one more [JavaClass] class; Activity is partial so other files can add its methods.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    public class AndroidJavaObject : IDisposable
    {
        internal object java;
        internal AndroidJavaObject(object java) { this.java = java; }
        public AndroidJavaObject(string className, params object[] args) { java = JavaVM.New(className, args); }
        public void Call(string methodName, params object[] args) { JavaVM.Invoke(java.GetType(), java, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return JavaVM.ToManaged<T>(JavaVM.Invoke(java.GetType(), java, methodName, args)); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's Dispose releases the JNI reference
        /// that the object holds.
        /// </summary>
        public virtual void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly Type type;
        public AndroidJavaClass(string className) : base((object)null) { type = JavaVM.Find(className); }
        public T CallStatic<T>(string methodName, params object[] args) { return JavaVM.ToManaged<T>(JavaVM.Invoke(type, null, methodName, args)); }
        public T GetStatic<T>(string fieldName)
        {
            var m = type.GetMember(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault()
                ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return JavaVM.ToManaged<T>(m is PropertyInfo p ? p.GetValue(null) : ((FieldInfo)m).GetValue(null));
        }
    }

    /// <summary>A C# object standing for a Java interface: Java calls its methods by name.</summary>
    public class AndroidJavaProxy
    {
        internal readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName + " of " + javaInterface);
            try { return m.Invoke(this, args.Select(a => a == null || a is string || a.GetType().IsPrimitive ? a : new AndroidJavaObject(a)).ToArray()) as AndroidJavaObject; }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
    }

    /// <summary>Marks a stand-in class of the Java side with its Java name (nested classes with '$').</summary>
    [AttributeUsage(AttributeTargets.Class)]
    sealed class JavaClassAttribute : Attribute { public readonly string name; public JavaClassAttribute(string name) { this.name = name; } }

    static class JavaVM
    {
        static readonly Dictionary<string, Type> classes = typeof(JavaVM).Assembly.GetTypes()
            .Where(t => t.IsDefined(typeof(JavaClassAttribute), false))
            .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().name);

        internal static Type Find(string className)
        {
            return classes.TryGetValue(className, out var t) ? t : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        internal static object New(string className, object[] args)
        {
            var ctor = Find(className).GetConstructors().FirstOrDefault(c => c.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: <init> of " + className);
            return Call(ctor, null, args);
        }

        internal static object Invoke(Type type, object target, string name, object[] args)
        {
            // Methods are picked by name and argument count alone, so among overloads with the
            // same count the first one reflection lists is called, whatever the argument types.
            // Unity's bridge picks the method by the JNI signature it builds from the arguments.
            var m = type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            return Call(m, target, args);
        }

        static object Call(MethodBase m, object target, object[] args)
        {
            var ps = m.GetParameters();
            var a = args.Select((x, i) => x is AndroidJavaObject o ? o.java
                : x != null && ps[i].ParameterType.IsPrimitive ? Convert.ChangeType(x, ps[i].ParameterType) : x).ToArray();
            try { return m is ConstructorInfo c ? c.Invoke(a) : m.Invoke(target, a); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }

        internal static T ToManaged<T>(object v)
        {
            if (v == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(v as AndroidJavaObject ?? new AndroidJavaObject(v));
            return (T)Convert.ChangeType(v, typeof(T));
        }

        // ---- the Android UI thread: runnables and SDK callbacks run here, one after another ----
        static readonly BlockingCollection<(int, Action)> uiQueue = new BlockingCollection<(int, Action)>();
        static int generation;

        static JavaVM()
        {
            EngineLoop.ResetHook += () => { Interlocked.Increment(ref generation); UnityPlayer.Reset(); };
            new Thread(() =>
            {
                foreach (var (gen, action) in uiQueue.GetConsumingEnumerable())
                {
                    if (gen != Volatile.Read(ref generation)) continue; // posted before the engine was reset
                    try { action(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }) { IsBackground = true, Name = "android main" }.Start();
        }

        internal static void RunOnUiThread(Action action) { uiQueue.Add((generation, action)); }

        /// <summary>Java calling a method of a proxy (a listener the game passed in).</summary>
        internal static void Callback(AndroidJavaProxy listener, string method, params object[] args) { listener?.Invoke(method, args); }
    }

    // ---- android.* and the Unity player ----

    [JavaClass("com.unity3d.player.UnityPlayer")]
    class UnityPlayer
    {
        static Activity activity;
        public static Activity currentActivity { get { return activity ?? (activity = new Activity()); } }
        internal static void Reset() { activity = null; }
    }

    [JavaClass("android.app.Activity")]
    partial class Activity
    {
        readonly ViewGroup content = new ViewGroup();
        /// <summary>
        /// The runnable is always queued for the UI thread here, even when the caller is already on
        /// it. Android's Activity runs it at once in that case.
        /// </summary>
        public void runOnUiThread(AndroidJavaRunnable runnable) { JavaVM.RunOnUiThread(() => runnable()); }
        public View findViewById(int id) { return id == R_id.content ? content : null; }
    }

    [JavaClass("android.R$id")]
    class R_id { public const int content = 0x01020002; }

    [JavaClass("android.view.View")]
    class View
    {
        public ViewGroup parent;
        /// <summary>
        /// Translation is ignored: this stub stores and moves nothing, unlike Android's View, which
        /// keeps the value and offsets the view.
        /// </summary>
        public void setTranslationX(float x) { }
        public void setTranslationY(float y) { }
        protected internal virtual void onAttachedToWindow() { }
    }

    [JavaClass("android.view.ViewGroup")]
    class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public void addView(View child)
        {
            if (child.parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            lock (children) children.Add(child);
            child.parent = this;
            child.onAttachedToWindow();
        }
        public void removeView(View child)
        {
            lock (children) if (!children.Remove(child)) return;
            child.parent = null;
        }
        public int getChildCount() { lock (children) return children.Count; }
    }

    [JavaClass("android.os.SystemClock")]
    class SystemClock
    {
        static readonly Stopwatch sinceBoot = Stopwatch.StartNew();
        public static long elapsedRealtime() { return 3600000 + sinceBoot.ElapsedMilliseconds; }
    }
}
