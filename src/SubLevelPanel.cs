/*
 * The sub-levels of the difficulty chosen on the level panel (UserData.currentHardLevel): one item a
 * sub-level with its number and stars, locked past the last unlocked one. A tap on an unlocked item
 * starts that level on the game panel.
 */
using UnityEngine;
using System.Collections.Generic;
using SelleNix.UI;
using UnityEngine.UI;

public class SubLevelPanel : MonoBehaviour, IUIEventListener
{
	public GameObject PrefabSubLevelItem;
	public Transform content;

	List<SubLevelItem> _items = new List<SubLevelItem>();

	SubLevelItem InstantiateSubLevel(int subLevel)
	{
		SubLevelItem item = Instantiate(PrefabSubLevelItem).GetComponent<SubLevelItem>();
		item.transform.SetParent(content, false);
		item.number.text = (subLevel + 1).ToString();
		item.GetComponent<Button>().onClick.AddListener(() => OnSubLevelClick(subLevel));
		_items.Add(item);
		return item;
	}

	public void OnUIEvent(UIEvent evt)
	{
		if (evt.type == UIEventType.OnShowBegin) {
			int hard = UserData.currentHardLevel;
			int total = UserData.GetSubLevelCount(hard);
			while (_items.Count < total) {
				InstantiateSubLevel(_items.Count);
			}
			for (int i = 0; i < _items.Count; i++) {
				_items[i].gameObject.SetActive(i < total);
				_items[i].stars.Set(UserData.GetStarCount(hard, i));
				_items[i].isLocked = i > UserData.GetUnlockSubLevel(hard);
			}
		}
	}

	void OnSubLevelClick(int subLevel)
	{
		AudioController.Play("button_pressed");
		GameController.StartLevel(subLevel);
		this.GetStack().PushView("GamePanel", PushMode.HideCurrent);
	}
}

public class SubLevelItem : MonoBehaviour
{
	public Text number;
	public StarGroup stars;
	public GameObject lockImage;

	public bool isLocked
	{
		set {
			lockImage.SetActive(value);
			GetComponent<Button>().interactable = !value;
		}
	}
}
