/*
 * Lets the player pay gold to save a snapshot of the current board, and shows a restore button
 * while a snapshot exists. While enabled, it subscribes to the game start event so the restore
 * button is refreshed for each new game.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.Effects;
using SelleNix.UI;

public class SnapButton : MonoBehaviour {
    [SerializeField]
    Button _restore;
    [SerializeField]
    Text _text;

    [SerializeField]
    Text _cost;
    void Start () {
        GetComponent<Button>().onClick.AddListener(()=>{
            AudioController.Play("button_pressed");
            // The snapshot is taken and restore shown only if the backup cost was actually paid.
            if (EconomicData.CostIfEnough(GameConstant.BackupCost)) {
                SnapUtil.TakeSnap();
                SetCanRestore(true);
            }
        });
        _restore.onClick.AddListener(() => {
            AudioController.Play("button_pressed");
            SnapUtil.Restore();
        });
        _cost.text = GameConstant.BackupCost.ToString();
    }
    void OnEnable()
    {
        UIStack stack = this.GetStack();
        // The restore button is refreshed at once only when the game panel is the current view.
        if (stack.currentView != null && stack.currentView.name == "GamePanel") {
            SetCanRestore(SnapUtil.HasSnap());
        }
        GameController.onStart += OnGameStart;
    }
    void OnGameStart() {
        SetCanRestore(SnapUtil.HasSnap());
    }
    void SetCanRestore(bool value) {
        _restore.gameObject.SetActive(value);
    }
    void OnDisable()
    {
        // Unsubscribing here mirrors OnEnable, so repeated enables do not stack handlers.
        GameController.onStart -= OnGameStart;
    }
}
