/*
 * On Start, hooks the Button on this object so that each click pushes the configured view with its
 * mode, or pops, on the UIStack found through GetStack at click time.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SelleNix.UI
{
    public class UIStackActionButton : MonoBehaviour
    {
        public enum Action
        {
            Push,
            Pop
        }

        [SerializeField] private Action _action;
        [SerializeField] private string _pushViewName;
        [SerializeField] private PushMode _pushMode;

        [SerializeField]
        private void Start()
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                if (_action == Action.Push)
                {
                    this.GetStack().PushView(_pushViewName, _pushMode);
                }
                else if (_action == Action.Pop)
                {
                    this.GetStack().PopView();
                }
            });
        }
    }
}
