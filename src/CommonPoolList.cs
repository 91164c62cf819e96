/*
 * Connects a FastListView on the same GameObject to a GameObject pool. When the list needs a row,
 * one is allocated from the pool and activated, and the caller's onRefresh binds the data item and
 * its index to it. Rows the list releases are recycled and deactivated. Setup wires all of these
 * callbacks from one Config and gives the list its first data; UpdateDatas later replaces that
 * data.
 */
using System;
using System.Collections.Generic;
using UDesign;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.Events;

public class CommonPoolList : MonoBehaviour
{
    Pool<GameObject> _pool = new Pool<GameObject>();
    FastListView _dynamicList;

    public FastListView dynamicList
    {
        get
        {
            // Looked up with GetComponent on first access and cached after that.
            if (_dynamicList == null)
            {
                _dynamicList = this.GetComponent<FastListView>();
            }
            return _dynamicList;
        }
    }

    public class Config
    {
        public Func<GameObject> onNew;
        public List<System.Object> data;
        public Action<GameObject, object, int> onRefresh;
        public int minItemSize;
        public float progress;
    }

    public void Setup(Config cfg)
    {
        _pool.onRequestNewElement = cfg.onNew;
        _pool.onElementAllocate = (obj) =>
        {
            obj.gameObject.SetActive(true);
        };
        _pool.onElementRecycled = (obj) =>
        {
            obj.gameObject.SetActive(false);
        };
        // Returns the row as a RectTransform, so the root of the pooled object must be a UI
        // element or the cast gives null.
        dynamicList.onRequestItem = (data, index) =>
        {
            var item = _pool.allocate();
            cfg.onRefresh(item, data, index);
            return item.transform as RectTransform;
        };
        dynamicList.onReleaseItem = (obj) =>
        {
            _pool.Recycle(obj.gameObject);
        };
        // The data list is copied into an array, and the list's equality callback compares items
        // with ==.
        dynamicList.Setup(cfg.data.ToArray(), cfg.minItemSize, (arg1, arg2) =>
        {
            return arg1 == arg2;
        }, cfg.progress);
    }

    public void UpdateDatas(System.Object[] datas)
    {
        dynamicList.UpdateDatas(datas);
    }
}
