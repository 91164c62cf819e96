/*
 * Game screen panel. It subscribes to GameController's start, end and restore events, rebuilds the
 * MapRenderer, timer and level title on start, and switches between the bottom controls and the
 * pass panel when a map is solved. The UI stack's show and hide events play entrance animations,
 * and hiding saves progress, as do pausing and quitting. The share button captures the screen into
 * a texture for ShareDialog.
 */
using System.Collections;
using System.Collections.Generic;
using UAnimation;
using ULocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SelleNix.UI;

public class GameUI : MonoBehaviour, IUIEventListener, IEventSystemHandler
{
    public MapRenderer mapRenderer;
    public TimeCounter time;
    public Text level;
    public Image mask;

    public Transform mapNode;
    public GameObject bottomNode;
    public GameObject passNode;
    public GameObject goldBox;
    public Button shareButton;
    public Button backButton;
    public ShowAnswerButton showAnswerButton;
    
    [SerializeField] private StarGroup _starGroup;
    [SerializeField] private Button _restartButton;

    private Texture2D _screenTex;
        
    void Awake()
    {
        // Added in Awake and removed in OnDestroy, so a hidden panel still follows game events;
        // the answer event is tied to OnEnable and OnDisable instead.
        GameController.onStart += OnGameStart;
        GameController.onGameEnd += OnGameEnd;
        GameController.onRestore += OnRestore;
        
        shareButton.onClick.AddListener(() =>
        {
            StartCoroutine(TakeScreenshot());
        });
        shareButton.gameObject.SetActive(false);
        backButton.onClick.AddListener(() =>
        {
            AudioController.Play("button_pressed");
            // On a solved level, back leaves the panel; otherwise it opens the pause dialog over
            // it.
            if (passNode.activeSelf)
            {
                this.GetStack().PopView(null);
            }
            else
            {
                this.GetStack().PushView("PauseDialog", PushMode.Additive, null);
            }
        });
        
        _restartButton.onClick.AddListener(() =>
        {
            DialogMessage.Show(
                Localize.GetValue("restartLevelTip"),
                () =>
                {
                    this.GetStack().PopView(null);
                    GameController.Restart();
                }, true);
        });
    }

    private void OnEnable()
    {
        GameController.onAnswerVisibleChanged += OnAnswerVisibleChanged;
    }

    private void OnDisable()
    {
        GameController.onAnswerVisibleChanged -= OnAnswerVisibleChanged;
    }

    void OnAnswerVisibleChanged(bool visible)
    {
        if (visible)
        {
            mapRenderer.ShowAnswer();
        }
        else
        {
            mapRenderer.HideAnswer();
        }
    }
    
    /// <summary>
    /// 当游戏暂停或者继续的时候保存当前的数据
    /// </summary>
    /// <param name="paused"></param>
    public void OnApplicationPause(bool paused)
    {
        // Saves only when the app is paused, not when it resumes.
        if (paused)
        {
            GameController.SaveCurrent();
        }
    }

    public void OnApplicationQuit()
    {
        GameController.SaveCurrent();
    }

    private IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets the frame finish rendering before ReadPixels
        // copies it.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        // The previous capture is destroyed, so at most one screenshot texture is kept.
        if (_screenTex != null)
        {
            Destroy(_screenTex);
        }

        _screenTex = tex;
        
        var dialog = DialogManager.Load<ShareDialog>();
        dialog.image = tex;
        dialog.Show();
    }

    void OnDestroy()
    {
        GameController.onStart -= OnGameStart;
        GameController.onGameEnd -= OnGameEnd;
        GameController.onRestore -= OnRestore;
    }
    
    public void OnGameStart()
    {
        var map = GameController.map;

        mapRenderer.SetMap(map);
        time.Reset();
        
        // The timer resumes from the stored time, and onUpdate writes each tick back, so saves and
        // EndGame see the elapsed time. A solved map does not restart the timer.
        time.secondsPassed = UserData.currentCostTime;
        if (!map.isWin)
        {
            time.enabled = true;
            time.Restart(UserData.currentCostTime);
            time.onUpdate = seconds =>
            {
                UserData.currentCostTime = seconds;
            };
        }

        if (UserData.isDailyMode)
        {
            level.text = StringConfig.GetString("level" + UserData.currentHardLevel);
        }
        else
        {
            // Sublevels are shown 1-based: difficulty 1, sublevel 2 shows the "level1" string
            // followed by "-3".
            level.text = StringConfig.GetString("level" + UserData.currentHardLevel) + "-" + (UserData.currentSubLevel + 1);
        }

        // On a solved map the mask becomes a raycast target and blocks input to the board.
        mask.raycastTarget = map.isWin;

        SetPassState(map.isWin);
        // Cleared so the next OnShow does not rebuild the same level again.
        GameController.isLevelDataDirty = false;
        showAnswerButton.UpdateButtonState();
    }

    private void SetPassState(bool pass)
    {
        // Exactly one of the bottom controls and the pass panel is active; the pass panel shows
        // the stored stars.
        bottomNode.SetActive(!pass);
        if (!pass)
        {
            SetBottomEnable(true);
        }
        passNode.SetActive(pass);
        if (pass)
        {
            var starCount = UserData.GetStarCount(UserData.currentHardLevel, UserData.currentSubLevel);
            _starGroup.Set(starCount);
        }
    }
    public void OnRestore()
    {
        var map = GameController.map;
        
        mapRenderer.SetMap(map);
    }

    void OnGameEnd()
    {
        // Stopping the timer freezes currentCostTime for the end dialog.
        time.enabled = false;
        
        //禁用按钮的交互性
        SetBottomEnable(false);
    }
    private void SetBottomEnable(bool enable)
    {
        var cg = bottomNode.GetComponent<CanvasGroup>();
        cg.blocksRaycasts = enable;
        // Disabled controls are half transparent and ignore clicks.
        cg.alpha = enable ? 1 : 0.5f;
    }

    public void OnUIEvent(UIEvent evt)
    {
        if (evt.type == UIEventType.OnShow)
        {
            OnShow();
        }
        else if (evt.type == UIEventType.OnHideBegin)
        {
            OnHide();
        }           
    }

    public void OnShow()
    {
        gameObject.SetActive(true);
        // Rebuilds only when a new level has started since the last rebuild.
        if (GameController.isLevelDataDirty)
        {
            OnGameStart();
        }

        // The board starts flipped and at zero scale, then turns and grows into place over 0.7 s.
        mapNode.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        mapNode.transform.localScale = Vector3.zero;
        
        Tween.Make(mapNode.gameObject)
            .OnStart(()=>
            {
                AudioController.Play("open");
            })
            .RotateTo(new Vector3(0, 0, 0f))
            .ScaleTo(Vector3.one)
            .Duration(0.7f)
            .Go();

        if (bottomNode.activeSelf)
        {
            (bottomNode.transform as RectTransform).anchoredPosition = new Vector2(0, -550);
            Tween.Make(bottomNode).Delay(0.2f).AnchorTo(new Vector3(0, -209, 0f)).Duration(0.5f).Go();
        }
        
        if(passNode.activeSelf)
        {
            (passNode.transform as RectTransform).anchoredPosition = new Vector2(0, -550);
            Tween.Make(passNode).Delay(0.2f).AnchorTo(new Vector3(0, -169, 0f)).Duration(0.5f).Go();
        }
        
        goldBox.transform.localScale = Vector3.zero;
        backButton.transform.localScale = Vector3.zero;
            
        Tween.Make(goldBox).ScaleTo(Vector3.zero, Vector3.one).Duration(0.5f).Delay(0.5f).Ease(CustomEase.GetEaseFunc("scaleback")).Go();
        Tween.Make(backButton.gameObject).ScaleTo(Vector3.zero, Vector3.one).Duration(0.5f).Delay(0.5f).Ease(CustomEase.GetEaseFunc("scaleback")).Go();
        
        // Showing a solved level again while the next level is still locked reopens the end
        // dialog.
        if (GameController.map.isWin && !UserData.IsNextUnlocked())
        {
            GameController.EndGame(true);
        }
    }

    public void OnHide()
    {
        // Saves before deactivating the panel.
        GameController.SaveCurrent();
        
        gameObject.SetActive(false);
    }

    IEnumerator RoutineShow()
    {
        // Places the panel 480 units to the side for one second, then puts it back at the origin.
        transform.localPosition = new Vector3(480, 0, 0);
        yield return new WaitForSeconds(1f);
        transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Looked up through the "main" UI stack on every access.
    /// </summary>
    public static GameUI current => SelleNix.UI.UIStack.Find("main", true).FindView("GamePanel").GetComponent<GameUI>();

    public void ShowErrorTip(List<Map.Cell> cells)
    {
        mapRenderer.AnimErrorCell(cells);
    }

}
