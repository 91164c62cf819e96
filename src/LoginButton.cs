/*
 * Shows login or logout text depending on whether the platform's social user is authenticated,
 * refreshed each time the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoginButton : MonoBehaviour {
    void Awake () {
		
	}

	void OnEnable()
    {
        SetStatus(Social.localUser.authenticated);
    }
	
    void SetStatus(bool isSignIn)
    {
		if (isSignIn) {
			text.text = StringConfig.GetString("logout");
		} else {
			text.text = StringConfig.GetString("login");
		}
    }

	public void OnButtonClick()
    {
    }
	public Text text;
}
