/*
 * On start, the button pushes the more-games view additively onto its UI stack.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;

public class MoreGameButton : MonoBehaviour {
	void Start () {
		GetComponent<Button>().onClick.AddListener(()=> {
			this.GetStack().PushView("MoreGames", PushMode.Additive);
		});
	}
}
