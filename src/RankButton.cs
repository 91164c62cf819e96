/*
 * Opens the rank panel, routing first through an additive name-entry dialog when the player has no
 * name yet.
 */
using UnityEngine;
using SelleNix.UI;

public class RankButton : MonoBehaviour {
    public void OpenRank()
    {
        if (!UserData.hasPlayerName) {
            InputNameDialog.directUIView = "RankPanel";
            this.GetStack().PushView("InputNameDialog", PushMode.Additive);
        } else {
            this.GetStack().PushView("RankPanel");
        }
    }
}
