/*
 * Shows the error count against the limit for the current difficulty. It subscribes to the static
 * UserData event in Awake and unsubscribes in OnDestroy. Each update refreshes both labels and
 * pulses the counter to 1.2x scale and back over 0.4 s.
 */
using UAnimation;
using ULocalization;
using UnityEngine;
using UnityEngine.UI;

public class ErrorCounter : MonoBehaviour
{
    public Text text;
    public Text label;
    
    void Awake() {
        UserData.onErrorCountUpdate += OnErrorCountUpdate;
    }

    private void OnDestroy() {
        UserData.onErrorCountUpdate -= OnErrorCountUpdate;
    }

    public void OnErrorCountUpdate(int cnt) {
        label.text = StringConfig.GetString("errorCount");
        // Example: three errors at difficulty 2 show "3/6".
        text.text = cnt + "/" + GameController.MaxErrorCount;
        Tween.Make(gameObject)
            .ScaleTo(new Vector3(1.2f, 1.2f, 1f))
            .Duration(0.2f)
            .Go(() => {
                Tween.Make(gameObject).ScaleTo(new Vector3(1f, 1f, 1f)).Duration(0.2f).Go();
            });
    }
}
