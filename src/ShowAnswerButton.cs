/*
 * Button for revealing the puzzle answer in normal mode; it is hidden in daily mode. Once the
 * answer is owned, it toggles visibility. Otherwise it sells the answer for gold after a confirm
 * dialog or offers a reward video, choosing by which node UpdateButtonState made visible. Each
 * path that grants the answer calls GameController.GotAnswer and then refreshes the button state.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;

public class ShowAnswerButton : MonoBehaviour {
    [SerializeField]
    Text _btnLabel;
    [SerializeField]
    Text _text;
    [SerializeField]
    GameObject _goldNode;
    [SerializeField]
    GameObject _adNode;
    void Awake () {
        GetComponent<Button>().onClick.AddListener(() => {
            AudioController.Play("button_pressed");
            // An answer already owned is only toggled, at no cost.
            if (GameController.map.gotAnswer) {
                if (!GameController.isAnswerVisible) {
                    GameController.ShowAnswer();
                } else {
                    GameController.HideAnswer();
                }
                UpdateButtonState();
            } else {
                // The ad node is active only if an ad was ready at the last state update, so the
                // ad offer takes priority over gold.
                if (_adNode.activeSelf) {
                    ShowWatchAD();
                } else {
                    int cost = EconomicData.GetShowAnswerCost(UserData.currentHardLevel);
                    // Funds are checked before the dialog and spent inside its confirm callback.
                    // If CostIfEnough returns false there, nothing is granted.
                    if (EconomicData.HasEnough(cost)) {
                        DialogMessage.Show(
                            ULocalization.Localize.GetValue("tipShowAnswer"),
                            //onDone
                            () => {
                                this.GetStack().PopView();
                                if (EconomicData.CostIfEnough(cost)) {
                                    GameController.GotAnswer();
                                    GameController.ShowAnswer();
                                    UpdateButtonState();
                                }
                            },
                            //showCancel
                            true
                        );
                    } else if (HasAdCached()) {
                        ShowWatchAD();
                    } else { ShowNoEnoughGold(); }
                }
            }
        });
    }

    void ShowNoEnoughGold() {
        DialogMessage.Show(
            ULocalization.Localize.GetValue("noEnoughGold")
        );
    }
    bool HasAdCached() {
        return ADController.IsRewardVideoReady();
    }

    void ShowWatchAD() {
        DialogMessage.Show(
            ULocalization.Localize.GetValue("watchADToGetAnswer"),
            //onDone
            () => {
                this.GetStack().PopView();
                ADController.ShowRewardVideo(
                    new XAds.Mediation.RewardVideoAdapter.RewardVideoShowOption() {
                        onComplete = (res) => {
                            // Only a reward result grants the answer; any other result does
                            // nothing.
                            if (res == XAds.Mediation.RewardVideoAdapter.RewardVideoShowResult.reward) {
                                DialogMessage.Show(
                                    ULocalization.Localize.GetValue("gotAnswer"),
                                    //onDone
                                    () => {
                                        this.GetStack().PopView();
                                    }
                                );
                                GameController.GotAnswer();
                                UpdateButtonState();
                            }
                        }
                    }
                );
            },
            //showCancel
            true
        );
    }

    public void UpdateButtonState() {
        // Daily mode hides the button entirely and skips the rest of the update.
        if (UserData.isDailyMode) {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        Debug.Log("Update Got Answer:" + GameController.map.gotAnswer);
        if (GameController.map.gotAnswer) {
            _adNode.SetActive(false);
            _goldNode.SetActive(false);
            if (GameController.isAnswerVisible) {
                _btnLabel.text = ULocalization.Localize.GetValue("hideAnswer");
            } else {
                _btnLabel.text = ULocalization.Localize.GetValue("showAnswer");
            }
        } else {
            _btnLabel.text = ULocalization.Localize.GetValue("getAnswer");
            // The gold cost depends on the current difficulty level.
            int showAnswerGoldCost = EconomicData.GetShowAnswerCost(UserData.currentHardLevel);
            _text.text = showAnswerGoldCost.ToString();

            bool hasAdCached = HasAdCached();
            // The ad and gold nodes are mutually exclusive, so a ready ad hides the gold price.
            _adNode.SetActive(hasAdCached);
            _goldNode.SetActive(!hasAdCached);
        }
    }
}
