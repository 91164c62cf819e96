/*
 * Shows the player's gold and updates it on UserData.onGoldUpdate while enabled. When the static
 * animationMode is set, it counts from the shown value to the new one over 1 s, after waiting
 * animationDelay.
 */
using UAnimation;
using UnityEngine;
using UnityEngine.UI;

public class MineGoldView : MonoBehaviour
{
    public static bool animationMode = false;
    public static float animationDelay = 0f;
    [SerializeField]
    Text _value;

    void OnEnable()
    {
        _value.text = UserData.gold.ToString();
        UserData.onGoldUpdate += OnGoldUpdate;
    }

    void OnGoldUpdate(int to)
    {
        if (!animationMode)
        {
            _value.text = to.ToString();
        }
        else
        {
            // Starts from the displayed text, so the label must hold a plain integer.
            var from = int.Parse(_value.text);
            UAnimation.Tween.Make(gameObject, true).Delay(animationDelay).ValueTo(from, to, (value) =>
            {
                _value.text = ((int)(value)).ToString();
            }).Duration(1f).Go();
        }
    }

    void OnDisable()
    {
        UserData.onGoldUpdate -= OnGoldUpdate;
    }
}
