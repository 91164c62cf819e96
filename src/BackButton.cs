/*
 * Plays the press sound, then pops the top view of this button's own UI stack.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;

public class BackButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            AudioController.Play("button_pressed");
            this.GetStack().PopView();
        });
    }
}
