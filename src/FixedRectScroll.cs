/*
 * Makes a horizontal ScrollRect snap to pages placed at evenly spaced normalized x positions. When
 * a drag ends, the view moves one page in the direction of the drag and tweens there. When a page
 * is reached, IPageFixed handlers on the same GameObject and the onPageFixed event both receive
 * its index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class FixedRectScroll : MonoBehaviour, IEndDragHandler
{
	public interface IPageFixed : IEventSystemHandler
	{
		void OnPageFixed(int index);
	}

	[System.Serializable]
	public class PageFixEvent : UnityEngine.Events.UnityEvent<int>
	{ }

	/// <summary>
	/// Number of pages; their positions are spaced 1/(count-1) apart.
	/// </summary>
	public int fixedItemCount = 1;

	private int _currentIdx = 0;
	private void Awake()
	{
		scrollRect.onValueChanged.AddListener(OnValueChanged);
		scrollRect.normalizedPosition = GetNormalizedItemCenter(_currentIdx);
	}

	public ScrollRect scrollRect
	{
		get { return GetComponent<ScrollRect>(); }
	}

	public PageFixEvent onPageFixed;

	void OnValueChanged(Vector2 v)
	{
	}

	Vector2 GetNormalizedItemCenter(int idx)
	{
		if (fixedItemCount == 1)
		{
			return Vector2.zero;
		}
		// For example, 5 pages give a step of 0.25, so page 2 sits at x = 0.5.
		float itemStep = 1f / (fixedItemCount - 1);
		return new Vector2(idx * itemStep, 0);
	}

	public void OnEndDrag(PointerEventData evt)
	{
		var centerPosition = GetNormalizedItemCenter(_currentIdx);
		var ctrlPos = scrollRect.normalizedPosition;
		// Moves only if the view has left the current page center. It changes by one page at most
		// and stays within the valid range.
		if (ctrlPos.x == centerPosition.x)
		{
			return;
		}

		if (ctrlPos.x > centerPosition.x)
		{
			NextItem();
		}
		else
		{
			PreItem(); ;
		}

		LocateTo(_currentIdx);
	}

	public void LocateToImmediately(int index)
	{
		_currentIdx = index;
		var targetPos = GetNormalizedItemCenter(_currentIdx);
		scrollRect.normalizedPosition = targetPos;
		ExecuteEvents.Execute<IPageFixed>(gameObject, null, (handler, eventData) => { handler.OnPageFixed(_currentIdx); });
		onPageFixed.Invoke(_currentIdx);
	}

	/// <param name="index">item索引，从0开始</param>
	public void LocateTo(int index)
	{
		_currentIdx = index;
		var targetPos = GetNormalizedItemCenter(_currentIdx);
		var startPos = scrollRect.normalizedPosition;
		float itemStep = 1f / (fixedItemCount - 1);
		// The distance is counted in pages, and the tween lasts that many seconds, capped at 0.3.
		// With one page the step is infinite, so the distance and duration are 0.
		float stepDistance = Mathf.Abs((targetPos.x - startPos.x) / itemStep);
		UAnimation.Tween.Make(gameObject)
			.OnUpdate((obj) =>
			{
				scrollRect.normalizedPosition = Vector2.Lerp(startPos, targetPos, obj);
			})
			.Duration(Mathf.Min(0.3f, stepDistance))
			.Go(() =>
			{
				ExecuteEvents.Execute<IPageFixed>(gameObject, null, (handler, eventData) => { handler.OnPageFixed(_currentIdx); });
				onPageFixed.Invoke(_currentIdx);
			});
	}

	void NextItem()
	{
		if (_currentIdx < fixedItemCount - 1)
			_currentIdx++;
	}

	void PreItem()
	{
		if (_currentIdx > 0)
			_currentIdx--;
	}
}
