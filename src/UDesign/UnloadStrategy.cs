using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UDesign
{
    /// <summary>
    /// Destory when hienachy the this prefab is being hided, or user can set destory strategy to "WhenPop", which will destory this instance while this page object is be popup.
    /// </summary>
    [RequireComponent(typeof(UIAssembly))]
    public class UnloadStrategy : MonoBehaviour
    {
        public enum Strategy
        {
            Never,
            WhenHide,
            WhenPop
        }

        [SerializeField]
        private Strategy _strategy;

        public Strategy stragegy { get { return _strategy; } }

        void Awake()
        {
            var page = GetComponent<UIAssembly>();
            if (page is UIPage)
            {
                page.EnsureUIEvent(UIAssembly.UIEventType.OnPopup).AddListener(OnPopup);
            }
            page.EnsureUIEvent(UIAssembly.UIEventType.OnHideEnd).AddListener(OnHideEnd);
        }

        private void OnDestroy()
        {
            var page = GetComponent<UIAssembly>();
            if (page is UIPage)
            {
                page.EnsureUIEvent(UIAssembly.UIEventType.OnPopup).RemoveListener(OnPopup);
            }
            page.EnsureUIEvent(UIAssembly.UIEventType.OnHideEnd).RemoveListener(OnHideEnd);
        }

        private void OnPopup()
        {
            if (stragegy == Strategy.WhenPop)
            {
                Destroy(this.gameObject);
            }
        }

        private void OnHideEnd()
        {
            if (stragegy == Strategy.WhenHide)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
