/*
 * NetworkLoading spins an indicator while it is visible. On each show, RankScene animates in and
 * uploads the player's unlocked level count for the current difficulty; only after that upload
 * succeeds does it fetch the pass-count leaderboard, so the list includes the fresh score. Rows go
 * to a pooled list that builds RankItem prefabs on demand and refreshes them by index. Any
 * failure, or no network, shows a message whose confirmation pops two views.
 */
using System.Collections;
using System.Collections.Generic;
using UAnimation;
using UnityEngine;
using UnityEngine.UI;
using SelleNix.UI;
using System.Linq;
using ULocalization;

public class NetworkLoading : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(_Rotate());
    }
    /// <summary>
    /// Turns 180 degrees per second (360 / 2 is integer math). Deactivating the object in Hide
    /// stops this coroutine, and Show starts a new one.
    /// </summary>
    IEnumerator _Rotate()
    {
        while (true)
        {
            transform.Rotate(0, 0, 360 / 2 * Time.deltaTime);
            yield return null;
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

public class RankScene : MonoBehaviour, IUIEventListener
{
    const string rankID = "A_2_SUDOKU_2000";
    public ScrollRect scroll;
    public NetworkLoading loading;
    public GameObject content;

    [SerializeField]
    GameObject _title;

    [SerializeField]
    CommonPoolList _poolList;

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShowEnd)
        {
            OnShow();
        }
    }

    public void OnShow()
    {
        _title.transform.localScale = Vector2.zero;
        Tween.Make(_title).ScaleTo(new Vector3(1, 1, 1)).Duration(0.5f).Go();
        Tween.Make(content, true).MoveTo(new Vector3(0.0f, -600f, 0f), new Vector3(0, 0, 0)).Duration(0.3f).Go();

        int hard = UserData.currentHardLevel;
        Debug.Log("OnShow");

        loading.Show();
        // Captured now so the network callbacks, which run later, pop the same view stack.
        var stack = this.GetStack();

        if (!GameNet.isNetworkOn)
        {
            DialogMessage.Show(Localize.GetValue("networkOff"), () =>
            {
                stack.PopView(2);
            },false);
            return;
        }

        GameNet.UploadPass(UserData.uid, hard, UserData.GetUnlockSubLevel(hard), result =>
        {
            if (result.success)
            {
                GameNet.GetRank(UserData.uid, hard, rankResult =>
                {
                    loading.Hide();
                    // The player may have left while the requests were pending; in that case the
                    // result is dropped without touching the list.
                    if (stack.currentView.name != "RankPanel")
                    {
                        return;
                    }
                    if (rankResult.success)
                    {
                        var rankList = rankResult.payload.rankList;
                        var selfNumber = rankResult.payload.selfRankNumber;

                        _poolList.Setup(new CommonPoolList.Config
                        {
                            minItemSize = 54,
                            onNew = () =>
                            {
                                return UAssets.LoadInstantiate<GameObject>("Assets/Prefabs/RankItem.prefab");
                            },
                            onRefresh = (obj, data, index) =>
                            {
                                GameNet.PassRank rank = (GameNet.PassRank)data;
                                var rankItem = obj.GetComponent<RankItem>();
                                rankItem.playerName = rank.name;
                                rankItem.score = rank.totalPass;
                                rankItem.number = index;
                                // Only the matching row is flagged; the other rows need no reset
                                // because the number setter above has already restored their
                                // color.
                                if (index == selfNumber) rankItem.isSelf = true;
                            },
                            data = rankList.Select<GameNet.PassRank, object>(arg =>
                            {
                                return arg;
                            }).ToList()
                        });
                        // A value of 1 is the top of a vertical ScrollRect, so the list opens at
                        // the first rank.
                        _poolList.dynamicList.scrollRect.verticalNormalizedPosition = 1;

                    }
                    else
                    {
                        DialogMessage.Show(rankResult.error, () =>
                        {
                            this.GetStack().PopView(2);
                        },false);
                    }
                });
            }
            else
            {
                loading.Hide();
                DialogMessage.Show(result.error, () =>
                {
                    this.GetStack().PopView(2);
                },false);
            }
        });
    }
}
