/*
 * Shows the cost of the next hint and buys a hint on click. The cost depends on the map's help
 * count, so it is recomputed when the button is enabled, when a game starts and after each hint.
 * When the player cannot pay, the click opens WatchDialog instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SelleNix.UI;
using ULocalization;

public class HelpButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Text _cost;
    
    void OnEnable()
    {
        // Returns before subscribing when no map is loaded; OnDisable then removes handlers that
        // were never added, which C# treats as no-op.
        if (GameController.map == null) return;
        _cost.text = CalculateCost().ToString();
            
        GameController.onHelp += OnHelp;
        GameController.onStart += OnGameStart;
    }

    private void OnGameStart()
    {
        _cost.text = CalculateCost().ToString();
    }

    private void OnHelp()
    {
        _cost.text = CalculateCost().ToString();
    }

    private int CalculateCost()
    {
        return EconomicData.GetHelpCost(GameController.map.helpUseCount);
    }

    private void OnDisable()
    {
        GameController.onHelp -= OnHelp;
        GameController.onStart -= OnGameStart;
    }

    public void OnPointerClick(PointerEventData evt)
    {
        AudioController.Play("button_pressed");
        // GameController.Help runs only when CostIfEnough returns true.
        if (!EconomicData.CostIfEnough(CalculateCost()))
        {
            this.GetStack().PushView("WatchDialog", PushMode.Additive, null);
        }
        else
        {
            GameController.Help();
        }
    }
}
