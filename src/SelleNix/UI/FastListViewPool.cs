/*
 * Feeds a FastListView from a Pool<GameObject>. Setup sets the pool's creation, activate and
 * deactivate hooks, makes the list take items from the pool and bind them with onRefresh, hands
 * released items back to the pool, and starts the list on the configured data. Call Setup before
 * UpdateDatas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UDesign;
namespace SelleNix.UI
{
    [RequireComponent(typeof(FastListView))]
    public class FastListViewPool : MonoBehaviour
    {
        private FastListView _listview;

        public FastListView listview
        {
            get
            {
                if (_listview == null)
                {
                    _listview = GetComponent<FastListView>();
                }

                return _listview;
            }
        }

        private Pool<GameObject> _pool = new Pool<GameObject>();

        public class Config
        {
            public Func<GameObject> onNew;
            public List<object> data;
            public Action<GameObject, object, int> onRefresh;
            public int minItemSize;
        }

        public void Setup(Config cfg)
        {
            _pool.onRequestNewElement = cfg.onNew;
            _pool.onElementAllocate = (obj) => { obj.gameObject.SetActive(true); };
            _pool.onElementRecycled = (obj) => { obj.gameObject.SetActive(false); };
            listview.onRequestItem = (data, index) =>
            {
                var go = _pool.allocate();
                cfg.onRefresh(go, data, index);
                return go.transform as RectTransform;
            };
            listview.onReleaseItem = obj => { _pool.Recycle(obj.gameObject); };
            // Using == on object compares references, so after UpdateDatas only items replaced by
            // a different instance are rebuilt.
            listview.Setup(cfg.data.ToArray(), cfg.minItemSize, (arg1, arg2) => arg1 == arg2);
        }

        public void UpdateDatas(object[] datas)
        {
            listview.UpdateDatas(datas);
        }
    }
}
