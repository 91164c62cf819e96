/*
 * Main menu. Awake wires the rate, exit, daily and help buttons, and show events drive staggered
 * tweens. On show, each active button slides in from the right 0.2 s after the previous one, then
 * the title drops from 5x scale and the gold display pops in. PlayHideAnimation reverses this and
 * calls its callback only after the last active button finishes. PostScore submits the total
 * unlock count to a leaderboard, signing in first if needed.
 */
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using UAnimation;
using SelleNix.Effects;

public class MenuUI : MonoBehaviour, IUIEventListener {
	public Button newButton;
	public Button rateButton;
	public Button exitButton;
	public Button facebookButton;
	public Button dailyButton;
	public Button helpButton;
	public Text title;
	public GameObject goldBox;
	public GameObject mineGold;
	public Transform buttonGroup;
	public static string ios_downloadURL
	{
		get { return iRateiOS.GetAppstoreURL(0); }
	}
	void Awake () {
		// This hides the facebook button's parent container, not just the button.
		facebookButton.transform.parent.gameObject.SetActive(false);
		rateButton.onClick.AddListener(()=> {
			AudioController.Play("button_pressed");
			// Opens the store page for this app's package identifier through a market URI.
			Application.OpenURL("market://details?id=" + Application.identifier);
		});
		exitButton.onClick.AddListener(()=> {
			Application.Quit();
		});
		facebookButton.onClick.AddListener(()=> {
			string share_title = ULocalization.Localize.GetValue("share_title");
			string share_des = ULocalization.Localize.GetValue("share_des");
			});

		dailyButton.onClick.AddListener(() => {
			AudioController.Play("button_pressed");
			// Without a player name, the name dialog opens additively and is pointed at the daily
			// menu as the next view.
			if (UserData.hasPlayerName) {
				this.GetStack().PushView("DailyMenu");
			} else {
				InputNameDialog.directUIView = "DailyMenu";
				this.GetStack().PushView("InputNameDialog", PushMode.Additive);
			}
		});
		helpButton.onClick.AddListener(()=>{
			this.GetStack().PushView("PageHelp");
		});
	}

	void Start()
    {
	}

	void PostScore()
    {
		string leaderboardID = "TotalPass";
		int score = UserData.totalUnlockCount;
		Debug.Log("authenticated:" + Social.localUser.authenticated);
        // When not signed in, it authenticates first and reports only on success. In both branches
        // the leaderboard UI opens only after a successful report.
        if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool obj) => {
				Debug.Log("Authenticate result:" + obj);
                if (obj) {
                    Social.ReportScore(score, leaderboardID, (bool retCode) => {
						Debug.Log("post score result :" + retCode);
						if (retCode) {
							Social.ShowLeaderboardUI();
						}
                    });
                }
			});
		} else {
			Social.ReportScore(score, leaderboardID, (bool retCode) => {
                if (retCode) {
					Social.ShowLeaderboardUI();
                }
			});
		}
	}

	static void OpenEmail()
    {
		string email = "";
        email = email + "\r\n";
		email = email + "\r\n";
		email = email + "\r\n";
		email = email + "\r\n";
		email = email + "\r\n";
		// Device details are appended below blank lines left for the user's own message.
		email = email + "os  " + SystemInfo.operatingSystem + "\r\n";
		email = email + "device_name  " + SystemInfo.deviceModel + "\r\n";
		email = email + "graphics_device_name  " + SystemInfo.graphicsDeviceName + "\r\n";
		email = email + "memory_size  " + SystemInfo.systemMemorySize + "\r\n";
		email = email + "language " + Application.systemLanguage + "\r\n";
		email = email + "***********************PLEASE DO NOT DELETE ABOVE****************************" + "\r\n";
		email = email + "\r\n\r\n";
		email = email + "\r\n";
		// EscapeURL encodes spaces as '+', which mail clients would keep literally, so each '+' is
		// swapped for %20.
		email = WWW.EscapeURL(email).Replace("+", "%20");
		Application.OpenURL("mailto:feedback@support.example?subject=Suduko FeedBack&body=" + email);
	}

	public void OnGameStart()
    {
		UserData.isDailyMode = false;
		// The level panel is pushed only after the hide animation finishes, so the menu buttons
		// leave before the next view appears.
		PlayHideAnimation(() => {
			this.GetStack().PushView("LevelPanel");
		});
		AudioController.Play("button_pressed");
	}

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShowBegin) {
			// A default show starts the button cascade half a second later.
			bool isDefaultShow = evt.GetUserData<bool>("__default_show");

			gameObject.SetActive(true);

			Tween.RemoveAllAnimations(title.gameObject);
			title.GetComponent<CanvasGroup>().alpha = 1;
			title.GetComponent<Outline>().enabled = true;
			float delay = isDefaultShow ? 0.5f : 0;

			for (int i = 0; i < buttonGroup.childCount; i++) {
				Transform button = buttonGroup.GetChild(i);
				if (button.gameObject.activeSelf) {
					GameObject bg = button.GetChild(0).gameObject;
					// Each button's background child starts 480 units to the right and slides to
					// its origin.
					bg.transform.localPosition = new Vector3(480, 0, 0);
					Tween.RemoveAllAnimations(bg);
					Tween.Make(bg)
					  .MoveTo(new Vector3(0, 0, 0)).Duration(0.3f)
						  .OnStart(()=> {
							  AudioController.Play("in");
						  })
						  .Ease(EaseType.EaseOutQuad).Delay(delay).Go();
					// For example, three active buttons on a default show get delays of 0.5, 0.7
					// and 0.9, and the title tween then starts at 1.1.
					delay += 0.2f;
				}
			}

			title.transform.localScale = new Vector3(5, 5, 1);
			// The title text stays disabled until its tween starts, so it is not drawn at 5x scale
			// during the wait.
			title.enabled = false;
			Tween.Make(title.gameObject)
                .ScaleTo(new Vector3(1.2f, 1.2f, 1)).Delay(delay).Duration(1)
                .Ease(EaseType.EaseOutElastic)
                .OnStart(() => {
					title.enabled = true;
           		    AudioController.Play("hit");
                }).Go();

			mineGold.transform.localScale = Vector3.zero;
			Tween.Make(mineGold, true).Duration(0.5f).ScaleTo(Vector3.one).Delay(delay).Ease(CustomEase.GetEaseFunc("scaleback")).Go();
		}
    }

	public void PlayHideAnimation(System.Action onDone)
	{
		var tweens = new System.Collections.Generic.List<Tween>();
		float delay = 0;
		Tween.RemoveAllAnimations(title.gameObject);
		title.GetComponent<Outline>().enabled = false;
		Tween tween = Tween.Make(title.gameObject, true).ScaleTo(new Vector3(5, 5, 1))
				.OnUpdate((t) => {
					// Alpha falls as the update value rises, fading the title while it grows back
					// to 5x.
					title.GetComponent<CanvasGroup>().alpha = 1 - t;
				})
				.Duration(0.3f).Delay(delay).Go();
			delay += 0.2f;
		
		tweens.Add(tween);
		int lastIndex = 0;
		// This first pass finds the last active button so that only its tween fires onDone. If no
		// button is active, onDone never runs.
		for (int i = 0; i < buttonGroup.childCount; i++) {
			if (buttonGroup.GetChild(i).gameObject.activeSelf) {
				lastIndex = i;
			}
		}
		for (int i = 0; i < buttonGroup.childCount; i++) {
			Transform button = buttonGroup.GetChild(i);
			if (button.gameObject.activeSelf) {
				GameObject bg = button.GetChild(0).gameObject;
				Tween.RemoveAllAnimations(bg);
				// The flag is captured per iteration, so each completion closure sees its own
				// value.
				bool isLast = (i == lastIndex);
				Tween.Make(bg)
						.MoveTo(new Vector3(-480, 0, 0)).Duration(0.3f)
						  .OnStart(()=> {
							  AudioController.Play("in");
						  })
						  .Ease(EaseType.EaseOutQuad).Delay(delay)
						  .Go(() => {
							  if (isLast) { if (onDone != null) { onDone(); } }
						  });
				// Buttons leave 0.2 s apart, starting 0.2 s after the title tween begins.
				delay += 0.2f;
			}
		}
	}

	void Update () {
	}
}
