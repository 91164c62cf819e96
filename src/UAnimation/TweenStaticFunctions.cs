/*
 * Component method that removes every tween on a GameObject, falling back to its own object when
 * passed null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UAnimation {
    public class TweenStaticFunctions : MonoBehaviour {
        public void ClearTweens(GameObject go) {
            if (go == null)
                go = base.gameObject;

            Tween.RemoveAllAnimations(go);
        }
    }
}
