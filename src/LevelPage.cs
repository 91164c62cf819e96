/*
 * One page per difficulty level. Setting level refreshes the page's lock icon, title and progress
 * entry from UserData. Its buttons store the level as the current one before pushing the sub-level
 * or leaderboard views. ScaleUp plays a pop-in tween on the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;
using SelleNix.UI;

public class LevelPage : MonoBehaviour {
    public Sprite IconRank;
	public Sprite IconLock;
	public HardTitle title;
	public Text record;
	public Image icon;
	public LevelEntry entry;

	public bool isLocked
	{
		set {
			if (value) {
				icon.sprite = IconLock;
			} else {
				icon.sprite = IconRank;
			}
			entry.isLocked = value;
		}
	}

	int _level;
	public int level {
		set {
			_level = value;
			UpdateStatus();
		}
		get { return _level; }
	}

	[SerializeField]
	Transform _dialog;
	void Awake()
	{
		_leaderboardButton.onClick.AddListener(ShowLeaderboard);
	}
	[SerializeField]
	Button _leaderboardButton;
	/// <summary>
	/// A locked level gets only the lock state and the title, and progress is written only when the
	/// level is unlocked. A sub-level count of 0 marks an endless level, which shows the endless
	/// total instead of current/total.
	/// </summary>
	public void UpdateStatus() {
		isLocked = !UserData.IsHardUnlocked(level);
        title.hard = level;

		if (UserData.IsHardUnlocked(level)) {
			int total = UserData.GetSubLevelCount(level);
			if (total == 0) {
				entry.SetEndless(UserData.endlessTotal);
			} else {
				int current = UserData.GetUnlockSubLevel(level);
				entry.SetProgress(current, total);
			}
		}
	}

	public void ScaleUp()
	{
		// Starting from zero scale lets the tween grow the dialog to full size over half a second.
		_dialog.transform.localScale = Vector3.zero;
		Tween.Make(_dialog.gameObject, true).ScaleTo(new Vector3(1, 1, 1)).Duration(0.5f).Go();
	}

	public void OnShowLeaderBoard() {
		UserData.currentHardLevel = level;
		AudioController.Play("button_pressed");
		this.GetStack().PushView("SubLevelPanel");
	}

	void ShowLeaderboard()
	{
		AudioController.Play("button_pressed");
		UserData.currentHardLevel = level;
		// Without a player name, the name dialog opens additively and is told to continue to the
		// rank panel afterwards.
		if (!UserData.hasPlayerName) {
			InputNameDialog.directUIView = "RankPanel";
			this.GetStack().PushView("InputNameDialog", PushMode.Additive);
		} else {
			this.GetStack().PushView("RankPanel");
		}
	}
}
