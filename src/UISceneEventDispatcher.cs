/*
 * Reports the page transitions of a UIScene's groups to the scene's onPageTransition listeners, with the
 * URLs of the page left and the page now current (null for none).
 */
using UnityEngine;

public class UISceneEventDispatcher : MonoBehaviour
{
    public void DispatchPageTransition(string from, string to)
    {
        var scene = GetComponent<UIScene>();
        if (scene.onPageTransition != null)
        {
            scene.onPageTransition(from, to);
        }
    }
}
