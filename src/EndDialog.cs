/*
 * Shows the end-of-level result. On the UI stack's OnView event it reads the static Config, fills
 * in the texts and buttons, and updates progress and gold. It then animates the panel and stars
 * and, after a short wait, either asks for a rating or shows an interstitial ad. The buttons lead
 * to retry, next level or menu through GameController and the UI stack. cfg must be assigned
 * before the view is shown, because Setup dereferences it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UAnimation;
using SelleNix.Effects;
using SelleNix.UI;
using System.Threading.Tasks;

public class EndDialog : MonoBehaviour, IUIEventListener
{
	public ShareBoard shareboard;
	public Text title;
	public Text level;
	public GameObject dialog;
	public Text timeLabel;
	public Text time;
	public Button menuButton;
	public Button nextButton;
    public Button retryButton;
    public Text goldGet;
    public Image[] stars;
    private int _starCount;
    private bool _isWin;

    [SerializeField]
    private ParticleFlyEffect _goldFly;

    [SerializeField]
    private Transform _goldFlyTarget;

    /// <summary>
    /// Shared by every instance and write-only from outside; it keeps its value across showings
    /// until it is reassigned.
    /// </summary>
    private static Config _cfg;
    public static Config cfg 
    {
        set 
        {
            _cfg = value;
        }
    }


	void Start() {
		timeLabel.text = StringConfig.GetString("time");
	}

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == SelleNix.UI.UIEventType.OnView)
        {
            // Setup runs before Show so that _starCount is set when the star animation reads it.
            Setup(_cfg.isWin, _cfg.starCount, _cfg.costTime);
            Show();
        }
        else if (evt.type == SelleNix.UI.UIEventType.OnHideBegin)
        {
            Hide();    
        }
    }

    /// <summary>
    /// In daily mode the level label counts endless runs (endlessTotal + 1), and a win reports the
    /// time to the server behind a loading view. Otherwise the label shows the sub-level number
    /// (currentSubLevel + 1), and a win may advance the unlock frontier.
    /// </summary>
    private void Setup(bool isWin, int starCount = 0, int costTime = 0)
    {
        menuButton.gameObject.SetActive(!UserData.isDailyMode);
        retryButton.gameObject.SetActive(!isWin);

        if (isWin)
        {
            title.text = StringConfig.GetString("win");
        }
        else
        {
            title.text = StringConfig.GetString("lose");
        }

        this.costTime = TimeSpan.FromSeconds(costTime);
        if (UserData.isDailyMode)
        {
            nextButton.gameObject.SetActive(isWin);
            level.text = StringConfig.GetString("level" + UserData.currentHardLevel) + " " + (UserData.endlessTotal + 1);
            if (isWin)
            {
                var stack = this.GetStack();
                stack.PushView("NetworkLoading", PushMode.Additive);
                
                // The callback pops the loading view; on failure it shows the error and pops once
                // more when that message is dismissed.
                DailyData.CompleteChallenge(costTime, (result) => 
                {
                    stack.PopView();
                    if (!result.success)
                    {
                        DialogMessage.Show(result.error, () => 
                        { 
                            stack.PopView();
                        }); 
                    }
                });
            }
        }
        else
        {
            // Both flags are read before UnlockNextSublevel changes the stored value; e.g. playing
            // sub-level 1 with 1 stored unlocks sub-level 2.
            var unlockNext = isWin && UserData.isLastUnlockedLevel;
            var shouldShowNext = isWin && !UserData.isCurrentLastLevel;
            nextButton.gameObject.SetActive(shouldShowNext);
            if (unlockNext)
            {
                UserData.UnlockNextSublevel();
            }
            level.text = StringConfig.GetString("level" + UserData.currentHardLevel) + " " + (UserData.currentSubLevel + 1);    
        }

        _starCount = starCount;
        _isWin = isWin;

        // Gold is credited to UserData at once; only the displayed number is animated, counting
        // from 0 to the reward over one second after a 1.5 s delay.
        goldGet.text = ("0");
        if (_cfg.goldGetNum > 0)
        {
            MineGoldView.animationMode = true;
            MineGoldView.animationDelay = 2.5f;
            UserData.gold += _cfg.goldGetNum;
            Tween.Make(gameObject)
                .Delay(1.5f)
                .Duration(1f)
                .ValueTo(0, _cfg.goldGetNum, (obj) => 
            {
                goldGet.text = ((int)obj).ToString();
            }).OnStart(()=>
            {
                // When the count starts, coins fly from the label to the target and MineGoldView's
                // animation mode is cleared.
                _goldFly.Play(goldGet.transform.position, _goldFlyTarget.transform.position);
                MineGoldView.animationMode = false;
            })
            .Go();
        }
    }

    private void Show()
    {
        transform.localPosition = Vector3.zero;
        dialog.transform.localScale = Vector3.zero;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        Tween.Make(dialog).ScaleTo(new Vector3(1, 1, 1)).Duration(1).Ease(UAnimation.EaseType.EaseOutElastic).Go();
        Tween.Make(gameObject).GraphicColorTo(new Color(0, 0, 0, 0.5f)).Duration(0.5f).Go();
        // Earned stars pop in one after another: with three stars, their tweens start at 1.0 s,
        // 1.3 s and 1.6 s, while unearned stars stay hidden.
        var starDelay = 1.0f;
        for (int i = 0; i < stars.Length; i++)
        {
            var star = stars[i];
            if (i < _starCount)
            {
                star.transform.localScale = new Vector3(5, 5, 1);
                // Kept hidden until its tween starts, so the scale-5 image never shows during the
                // delay.
                star.enabled = false;
                Tween.Make(star.gameObject).ScaleTo(new Vector3(1, 1, 1))
                    .OnStart(() => 
                {
                    star.enabled = true;
                })
                .Duration(0.5f)
                    .Delay(starDelay)
                    .Ease(UAnimation.EaseType.EaseOutElastic)
                    .Go();
                starDelay += 0.3f;
            }
            else 
            {
                star.enabled = false;
            }
        }
        ShowPromptOrAd();
    }

    private async void ShowPromptOrAd()
    {
        // Waits 900 ms, then shows the rating prompt if one is due and otherwise an interstitial
        // ad, never both.
        await Task.Delay(900);
        if (iRate.shouldPromptForRating)
        {
            iRate.PromptForRating();
        }
        else
        {
            ShowInterst();
        }
    }

    private async void ShowInterst()
    {
        // Catching here keeps an ad failure from escaping this async void method; the exception is
        // only logged.
        try
        {
            await ADController.ShowInterst();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }


	public TimeSpan costTime {
		set {
			time.text = FormatUtil.Format(value);
		}
	}

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnRetry()
    {
        this.GetStack().PopView();
        GameController.Restart();
        AudioController.Play("button_pressed");
    }

    public void OnNext()
    {
        if (UserData.isDailyMode)
        {
            OnToMenu();
            return;
        }

        this.GetStack().PopView();
        // Starts the next sub-level only after a win that was not the last sub-level of the tier;
        // otherwise the dialog just closes.
        if (_isWin && !UserData.isCurrentLastLevel)
        {
            var nextSubLevel = UserData.currentSubLevel + 1;
            GameController.StartLevel(nextSubLevel);
        }
        AudioController.Play("button_pressed");
    }

    public void OnToMenu()
    {
        // Resets the level first, then pops the stack with a count of 2.
        GameController.ResetCurrentLevel();
        this.GetStack().PopView(2);
        AudioController.Play("button_pressed");
    }
		
    /// <summary>
    /// Values Setup reads on each showing; costTime is in seconds.
    /// </summary>
    public class Config 
    {
        public bool isWin;
        public int starCount;
        public int costTime;
        public int goldGetNum;
    }
}
