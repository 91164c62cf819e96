/*
 * Drives the daily challenge screen. Each time the view finishes showing, it checks the network,
 * resets its widgets and tweens them in. It then decides whether to fetch new daily data, refresh
 * only the rank list, or reuse the cached rank list. The challenge button either starts today's
 * game or, after completion, collects the reward with a gold fly effect and an animated gold
 * counter. Results go through OnGetDailyDataSuccess, which fills the rank list and the player's
 * own row, or through OnGetDailyDataFailed, which shows the error.
 */
using UAnimation;
using UDesign;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using ULocalization;
using System.Linq;
using static GameNet;
using SelleNix;
using SelleNix.Effects;

public class DailyMenu : MonoBehaviour, IUIEventListener
{
	public FastListViewPool listview;
	public Transform root;
	public NetworkLoading loadingIcon;
	public GameObject reward, challengeButton, goldBox, backButton;

	[SerializeField] Text _rewardText;
	[SerializeField] DailyRankItem _selfRankItem;
	[SerializeField] Text _dayIndex;
	public ParticleFlyEffect goldFlyEff;
	bool _isListViewInitialized;
	void Start()
	{
		var challengeBtn = challengeButton.GetComponent<Button>();
		challengeBtn.onClick.AddListener(() =>
		{
			var status = DailyData.GetPlayingStatus();
			// Completed but unrewarded collects the reward, and not completed starts the game.
			// Completed and rewarded does nothing.
			if (status.isCompleted && !status.isRewardGet)
			{

				// Makes MineGoldView tween the gold change after a 1 s delay instead of setting it
				// at once. The flag is cleared when the server reply arrives.
				MineGoldView.animationMode = true;
				MineGoldView.animationDelay = 1f;
				DailyData.CollectReward((data) =>
				{
					if (data.success)
					{
						OnGetDailyDataSuccess(data.payload.rankList);
						goldFlyEff.Play(reward.transform.position, goldBox.transform.position);
						AudioController.Play("coin_get");
					}
					else
					{
						OnGetDailyDataFailed(data.error);
					}
					MineGoldView.animationMode = false;
				});
			}
			else if (!status.isCompleted)
			{
				GameController.StartToday();
				this.GetStack().PushView("GamePanel", PushMode.HideCurrent);
			}
		});
		EnsureListView();
	}

	void OnEnable()
	{
		// Day index text follows status updates only while this component is enabled.
		DailyData.onUpdatePlayingStatus += OnPlayingStatusUpdate;
	}

	void OnPlayingStatusUpdate(DailyData.PlayingStatus status)
	{
		_dayIndex.text = Localize.GetValue("dayIndex", status.dayIndex);
	}

	void OnDisable()
	{
		DailyData.onUpdatePlayingStatus -= OnPlayingStatusUpdate;
	}

	FastListViewPool EnsureListView()
	{
		// Runs once, from Start or from the first show, whichever comes first.
		if (!_isListViewInitialized)
		{
			_isListViewInitialized = true;
			listview.Setup(new FastListViewPool.Config()
			{
				minItemSize = 65,
				onNew = () => { return DailyRankItem.Load().gameObject; },
				onRefresh = (itemObject, data, dataIndex) =>
				{
					var rankItem = (DailyResponse.RankItem)data;
					var rankItemUI = itemObject.GetComponent<DailyRankItem>();
					var daily = DailyData.GetCachedDailyData();
					// The row whose index equals the cached selfRankNumber is highlighted; both
					// are zero-based positions.
					rankItemUI.UpdateItem(dataIndex, rankItem, dataIndex == daily.selfRankNumber);
				},
				data = new List<System.Object>()
			});
		}
		return listview;
	}

	void MoveIn()
	{
        Tween.Make(reward, true).AnchorTo(new Vector3(110.5f, 50f, 0f)).Duration(0.5f).Go();
        Tween.Make(challengeButton, true).AnchorTo(new Vector3(-84, 45f, 0f)).Duration(0.5f).Go();
        var anim = challengeButton.GetComponent<Actor>();
        var status = DailyData.GetPlayingStatus();
		var challengButtonText = challengeButton.transform.Find("Text").GetComponent<Text>();
		// The button animation and label follow three states: done and rewarded, done and awaiting
		// reward, or not yet done.
		if (status.isCompleted && status.isRewardGet)
		{
			anim.Act("challenged");
			challengButtonText.text = Localize.GetValue("challenged");
		}
		else if (status.isCompleted && !status.isRewardGet)
		{
			anim.Act("reward");
			challengButtonText.text = Localize.GetValue("getReward");
		}
		else
		{
			anim.Act("unlock");
			challengButtonText.text = Localize.GetValue("challenge");
		}
		// Shows the reward amount, for example X200 for hard 1.
		_rewardText.text = "X"+EconomicData.GetDailyPassReward(status.hard);
	}

	void OnGetDailyDataSuccess(List<DailyResponse.RankItem> rankList)
	{
		// Replies that arrive after the view is hidden are ignored.
		if (!GetComponent<UIView>().isVisible)
			return;
		MoveIn();
		listview.UpdateDatas(rankList.Select(
		    arg =>
		    {
			    return (object)arg;
		    }).ToArray());
	    var daily = DailyData.GetCachedDailyData();
		var status = DailyData.GetPlayingStatus();
		// Without a completion, the player's own row shows dashes instead of a rank and time.
		if (status.isCompleted)
			_selfRankItem.UpdateItemAsSelf(daily.selfRankNumber, status.costTime);
		else
		    _selfRankItem.UpdateItemAsSelfNoTime();
	}

	void OnGetDailyDataFailed(string error)
	{
		if (!GetComponent<UIView>().isVisible)
			return;
		DialogMessage.Show(error, () =>
		{
			this.GetStack().PopView(2);
		});
	}

	public void OnUIEvent(UIEvent evt)
	{
		var stack = this.GetStack();
		if (evt.type == UIEventType.OnShowEnd)
		{
			if (!GameNet.isNetworkOn)
			{
				DialogMessage.Show(Localize.GetValue("networkOff"), () =>
				{
					stack.PopView(2);
				});
				return;
			}

			var status = DailyData.GetPlayingStatus();
			if (status == null)
				_dayIndex.text = "--";
			else
			    _dayIndex.text = Localize.GetValue("dayIndex", status.dayIndex);


			EnsureListView();

			// Moves the widgets off their resting positions so that MoveIn can slide them back in.
			var rewardNodeHidPos = new Vector3(-132, 50f, 0f);
			((RectTransform)reward.transform).anchoredPosition = rewardNodeHidPos;
			var challengeNodeHidPos = new Vector3(143, 45f, 0);
			((RectTransform)challengeButton.transform).anchoredPosition = challengeNodeHidPos;
			Tween.Make(goldBox, true).ScaleTo(Vector3.zero, Vector3.one).Duration(0.5f).Go();
			Tween.Make(backButton, true).ScaleTo(Vector3.zero, Vector3.one).Duration(0.5f).Go();
            
			// Fetches only the rank list for a given day and difficulty. It merges the list into
			// the cached payload and saves it, and also restarts the rank timer.
			var refreshRank = new Action<int, int>((dayIndex, hard) =>
			{
				loadingIcon.Show();
				GetDailyRank(UserData.uid, dayIndex, hard, rsp =>
				{
					loadingIcon.Hide();
					if (!rsp.success)
					{
						DialogMessage.Show(rsp.error, () =>
						{
							stack.PopView(null);
						});
						return;
					}
					DailyData.RefreshRankExpireTime();
					var cached = DailyData.GetCachedDailyData();
					cached.rankList = rsp.payload.rankList;
					cached.selfRankNumber = rsp.payload.selfRankNumber;
					DailyData.Cache(cached);
					OnGetDailyDataSuccess(rsp.payload.rankList);
				});
			});
			var daily = DailyData.GetCachedDailyData();
			var isExpired = DailyData.isExpired(daily);
			Debug.LogFormat("Is Daily Expired:{0}", isExpired);
			if (!isExpired)
			{
				Debug.LogFormat("Will expired at:{0}, now is {1}", daily.level.expiredUnixTime, TimeUtils.unixTime);
			}
			if (DailyData.isExpired(daily))
			{
				var playingStatus = DailyData.GetPlayingStatus();
				// An expired day that was completed but not rewarded keeps its old data so the
				// reward can still be collected; only its rank is refreshed.
				if (daily != null && playingStatus.isCompleted && !playingStatus.isRewardGet)
				{
					refreshRank(playingStatus.dayIndex, playingStatus.hard);
					return;
				}
				
				loadingIcon.Show();
				DailyData.GetDailyDataFromServerNewly((rsp) =>
				{
					loadingIcon.Hide();
					if (!rsp.success)
					{
						OnGetDailyDataFailed(rsp.error);
						return;
					}
					OnGetDailyDataSuccess(rsp.payload.rankList);
				});
			}
			else
			{
				// Within the day, the rank is fetched again at most every 300 s; otherwise the
				// cached list is shown.
				if (DailyData.isRankDirty)
				{
					refreshRank(daily.level.dayIndex, daily.level.hard);
				}
				else
				{
					Debug.Log("OnGetDailyDataSuccess");
					OnGetDailyDataSuccess(daily.rankList);
				}
			}
		}
	}
}
