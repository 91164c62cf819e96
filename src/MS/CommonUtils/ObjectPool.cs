/*
 * MS.CommonUtils pools: ObjectPool keeps released objects and hands them back on Request;
 * ComponentPool parks released components, inactive, under one hidden object of its name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MS.CommonUtils
{
    /// <summary>
    /// The pool never creates objects itself; Request can only return what Release has put back.
    /// </summary>
    public class ObjectPool<T>
    {
        /// <summary>
        /// Last in, first out: Request returns the most recently released object.
        /// </summary>
        readonly Stack<T> _free = new Stack<T>();

        public int Count { get { return _free.Count; } }

        public T Request()
        {
            // Stack.Pop throws InvalidOperationException when nothing is free, so check Count
            // first.
            var obj = _free.Pop();
            OnRequest(obj);
            return obj;
        }

        public void Release(T obj)
        {
            // The hook runs before the object becomes available to Request.
            OnRelease(obj);
            _free.Push(obj);
        }

        protected virtual void OnRequest(T obj) { }

        protected virtual void OnRelease(T obj) { }
    }

    public class ComponentPool<T> : ObjectPool<T> where T : Component
    {
        readonly string _name;
        Transform _root;

        public ComponentPool(string name)
        {
            _name = name;
        }

        protected override void OnRequest(T obj)
        {
            // Moves the component to the scene root, out from under the hidden pool root, before
            // activating it.
            obj.transform.SetParent(null, false);
            obj.gameObject.SetActive(true);
        }

        protected override void OnRelease(T obj)
        {
            // The root is made on the first release. Because it is inactive, parked children are
            // hidden without deactivating each one, and it survives scene loads.
            if (_root == null)
            {
                var go = new GameObject(_name);
                go.SetActive(false);
                Object.DontDestroyOnLoad(go);
                _root = go.transform;
            }
            // Passing false keeps the local position, rotation and scale instead of the world
            // ones.
            obj.transform.SetParent(_root, false);
        }
    }
}
