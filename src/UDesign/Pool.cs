using System;
using System.Collections.Generic;

namespace UDesign
{
    /// <summary>
    /// A pool for manage and recycling objects, object can be allocated by "allocate" method and recycled by "Recycle"
    /// method, if there is no elements for allocating, pool will call "onRequestNewElement" function to request a new object. 
    /// </summary>
    public class Pool<T>
    {
        public Func<T> onRequestNewElement;
        public Action<T> onElementRecycled;
        public Action<T> onElementAllocate;

        private List<T> _freeElements = new List<T>();
        private HashSet<T> _busySet = new HashSet<T>();

        public T allocate()
        {
            T ret = default(T);

            while (_freeElements.Count > 0)
            {
                ret = _freeElements[0];
                _freeElements.RemoveAt(0);
                if (ret != null) // This entry is valid(May be released by other elements).
                {
                    break;
                }
            }

            if (ret == null && _freeElements.Count == 0) // There is no elements for allocating, request a new object.
            {
                ret = onRequestNewElement();
            }
            _busySet.Add(ret);
            if (onElementAllocate != null)
            {
                onElementAllocate.Invoke(ret);
            }
            return ret;
        }

        public void Recycle(T e)
        {
            if (!_busySet.Contains(e))
            {
                throw new Exception("This element is not belong to this pool, or it has been recycled.");
            }
            _busySet.Remove(e);
            _freeElements.Add(e);
            if (onElementRecycled != null)
            {
                onElementRecycled(e);
            }
        }

        public void RecycleAll()
        {
            foreach (var e in _busySet)
            {
                _freeElements.Add(e);
                if (onElementRecycled != null)
                {
                    onElementRecycled(e);
                }
            }
            _busySet.Clear();
        }
    }
}
