using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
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
            _pool.onElementCreated = cfg.onNew;
            _pool.onElementRequest = (obj) => { obj.gameObject.SetActive(true); };
            _pool.onElementReleased = (obj) => { obj.gameObject.SetActive(false); };
            listview.onRequestItem = (data, index) =>
            {
                var go = _pool.Request();
                cfg.onRefresh(go, data, index);
                return go.transform as RectTransform;
            };
            listview.onReleaseItem = obj => { _pool.Release(obj.gameObject); };
            listview.Setup(cfg.data.ToArray(), cfg.minItemSize, (arg1, arg2) => arg1 == arg2);
        }

        public void UpdateDatas(object[] datas)
        {
            listview.UpdateDatas(datas);
        }
    }
}
