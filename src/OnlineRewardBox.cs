/*
 * Timed gold reward. Clicking the box after the countdown ends adds gold, plays a coin fly effect
 * and sets the next reward 30 minutes ahead. The due time is stored in PlayerPrefs as a DateTime
 * binary value, so it survives restarts. OnEnable either shows the box as ready or starts a
 * coroutine that updates the minutes-and-seconds label each second until the due time passes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.Effects;

public class OnlineRewardBox : MonoBehaviour {
    [SerializeField]
	Sprite _normal;
    [SerializeField]
	Sprite _ready;
    [SerializeField]
	Sprite _running;
    [SerializeField]
	Image _box;
    [SerializeField]
	Text _text;
	void Awake () {
		_box.GetComponent<Button>().onClick.AddListener(()=>{
			// Clicks during the countdown are ignored.
			if (remainSeconds > 0) { return; }

			// MineGoldView's animation flags are switched on only around the gold change and
			// turned off again right after it.
			MineGoldView.animationDelay = 1;
			MineGoldView.animationMode = true;
			UserData.gold += EconomicData.goldRewardOnline;
			goldFlyEff.Play(_box.transform.position, _goldTarget.position, false);
			//播放金币收取音效
			AudioController.Play("coin_get");
			MineGoldView.animationMode = false;
			rewardTime = System.DateTime.Now + System.TimeSpan.FromMinutes(30);
			StartWaiting();
		});
	}

    public static int remainSeconds {
        get {
            // A past due time yields 0; otherwise the seconds are truncated, so 90.7 s left gives
            // 90.
            var t = rewardTime - System.DateTime.Now;
            if (t < System.TimeSpan.Zero) {
                return 0;
            } else {
                return (int)t.TotalSeconds;
            }
        }
    }
	public SelleNix.Effects.ParticleFlyEffect goldFlyEff;
    [SerializeField]
	Transform _goldTarget;

	static System.DateTime rewardTime {
		set {
			UnityEngine.PlayerPrefs.SetString("online_reward_time", value.ToBinary().ToString());
		}
		get {
			// With nothing stored, the default parses to a time long past, so the reward starts
			// out ready.
			string storedTime = UnityEngine.PlayerPrefs.GetString("online_reward_time", "0");
			long val = long.Parse(storedTime);
			return System.DateTime.FromBinary(val);
		}
	}
    void SetAsReady()
    {
        _box.sprite = _ready;
        _text.text = ULocalization.Localize.GetValue("canGet");
    }

    void SetAsWait()
    {
        _box.sprite = _normal;
        _text.text = "0m0s";
    }
    void SetAsRunning()
    {
        _box.sprite = _running;
        _text.text = "0m0s";
    }

    void OnEnable()
    {
        if (remainSeconds == 0) {
            SetAsReady();
            return;
        }
        StartWaiting();
    }

    IEnumerator _StartWaiting()
    {
        SetAsWait();
        while (true) {
            var seconds = remainSeconds;
            string desc = ULocalization.Localize.GetValue("timeremain", 
                Mathf.FloorToInt(seconds / 60f), (seconds % 60));
            _text.text = desc;
            yield return new WaitForSeconds(1);
            // The due time is checked after the one-second pause, so the label can show zero for
            // one tick before switching to ready.
            if (System.DateTime.Now > rewardTime) {
                SetAsReady();
                yield break;
            }
        }
    }

    void StartWaiting()
    {
        StartCoroutine(_StartWaiting());
    }
}
