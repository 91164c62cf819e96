/*
 * ShopDialog is a dialog that registers itself by type with DialogManager and starts hidden.
 * ShopItem formats the quantity and price of one offer and forwards buy clicks with a button
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopDialog : IDialog
{
    public GameObject dialog;
    public ShopItem item1;
    public ShopItem item2;

    void Awake()
    {
        // Awake runs before Start deactivates the object, so the dialog is registered even though
        // it begins hidden.
        DialogManager.Register<ShopDialog>(this);
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
    }

    public void OnPurchase(int index)
    {
    }
}

public class ShopItem : MonoBehaviour
{
    [SerializeField]
    Text _searchToolNumber;
    [SerializeField]
    Text _price;
    [SerializeField]
    Button _buy;

    public int searchToolNumber
    {
        set
        {
            // For example, 5 shows "x5"; the price setter likewise prefixes "$".
            _searchToolNumber.text = "x" + value;
        }
    }

    public float price
    {
        set
        {
            _price.text = "$" + value;
        }
    }

    public string priceString
    {
        set
        {
            _price.text = value;
        }
    }

    public void AddBuyListener(System.Action onClick)
    {
        // Listeners accumulate, so call RemoveAllBuyListener before adding again, or a single
        // click runs every callback.
        _buy.onClick.AddListener(() =>
        {
            AudioController.Play("button_pressed");
            onClick();
        });
    }

    public void RemoveAllBuyListener()
    {
        _buy.onClick.RemoveAllListeners();
    }

    public bool buyEnable
    {
        set
        {
            _buy.interactable = value;
        }
    } 
}
