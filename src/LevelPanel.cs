/*
 * Builds a swipe-paged list of level pages, one per difficulty, with a row of indicator dots, and
 * keeps the panel hidden until the UI stack shows it. On show, it sizes the content to fit all
 * pages, refreshes each page, jumps to the current difficulty and pops that page in. The
 * scroller's page-fixed callback then highlights the matching dot. PagePoint swaps a dot's sprite
 * between selected and unselected.
 */
using UnityEngine;
using System.Collections.Generic;
using SelleNix.UI;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour, IUIEventListener, FixedRectScroll.IPageFixed
{
	public GameObject PrefabLevelPage;
	public GameObject PrefabPagePoint;
	
	List<LevelPage> _pages = new List<LevelPage>();
	List<PagePoint> _pagePoints = new List<PagePoint>();
	public Transform content;

	void Awake()
	{
		for (int i = 0; i < UserData.hardCount; i++) {
			InstantiateLevelPage(i);
		}
		// The panel stays inactive until OnShowBegin turns it on.
		gameObject.SetActive(false);
	}

	LevelPage InstantiateLevelPage(int levelIdx)
    {
		LevelPage item = Instantiate(PrefabLevelPage).GetComponent<LevelPage>();
		item.level = levelIdx;
		item.transform.SetParent(content, false);
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		_pages.Add(item);

		PagePoint point = Instantiate(PrefabPagePoint).GetComponent<PagePoint>();
		point.transform.SetParent(transform);
		// Dots are spaced 40 apart starting at -80, so indices 0 to 4 sit at -80, -40, 0, 40 and
		// 80.
		int diffX = -80 + 40 * levelIdx;
		point.transform.localPosition = new Vector3(diffX, -200, 0);
		point.transform.localScale = Vector3.one;

		_pagePoints.Add(point);
		return item;
	}

	public void OnUIEvent(UIEvent evt)
    {
		if (evt.type == UIEventType.OnShowBegin) {
			var stack = this.GetStack();
			RectTransform contentRT = content as RectTransform;
			RectTransform parentRT = transform as RectTransform;
			// Content width is the panel width times the level count, so each page fills one
			// viewport width. The height is fixed at 854.
			contentRT.sizeDelta = new Vector2(parentRT.rect.width * UserData.hardCount, 854);
			gameObject.SetActive(true);

			foreach (var item in _pages) {
				item.UpdateStatus();
			}
			var scrollPanel = GetComponentInChildren<FixedRectScroll>();

            int hard = UserData.currentHardLevel;
			scrollPanel.LocateToImmediately(hard);
			// This relies on the content children being in the order the pages were created in
			// Awake, so that child index equals level.
			scrollPanel.GetComponent<ScrollRect>().content.GetChild(hard).GetComponent<LevelPage>().ScaleUp();

            content.gameObject.SetActive(true);
		} else if (evt.type == UIEventType.OnHideBegin) {
            gameObject.SetActive(false);
		}
	}

    public void OnPageFixed(int index)
    {
        for (int i = 0; i < _pagePoints.Count; i++) {
            // Exactly one dot ends up selected for an index in range; an index outside the range
            // deselects every dot.
            _pagePoints[i].isSelected = (i == index);
        }
    }
}

public class PagePoint : MonoBehaviour
{
    public Sprite white;
    public Sprite grey;

    void Awake()
    {

    }

    public Image image
    {
        get { return GetComponent<Image>();}
    }

    public bool isSelected
    {
        set {
            image.sprite = value ? white : grey;
        }
    }
}
