/*
 * Keeps a ScrollRect list virtual, so that only the items overlapping the viewport exist as
 * objects. Reset builds the content as a stack along the scroll axis: a leading spacer, an
 * ItemContainer holding the live items, and a trailing spacer. The preferred sizes of the two
 * spacers stand in for the off-screen items. Scrolling and data changes only set a dirty flag.
 * Update or UpdateIfDirty then runs MakeUpdate, which measures the live items, finds the wanted
 * index range from per-item sizes and scroll progress, and recycles, rebuilds or requests items
 * through onRequestItem and onReleaseItem. Setup must run before the other data methods, because
 * they read the list it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace SelleNix.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class FastListView : MonoBehaviour
    {
        /// <summary>
        /// Chooses the scroll axis. Every build step and size accessor branches on it, so changing
        /// it needs Reset to swap the layout groups.
        /// </summary>
        [SerializeField] private bool _isHorizontal;
        /// <summary>
        /// Optional area whose size counts as visible. When it is null, actualViewport falls back
        /// to the ScrollRect's viewport.
        /// </summary>
        [SerializeField] private RectTransform _viewport;
        /// <summary>
        /// Its preferred length equals the summed size of the items scrolled past, so the content
        /// keeps its full length while those items do not exist.
        /// </summary>
        [SerializeField] protected LayoutElement _preFlexRect;
        [SerializeField] protected LayoutElement _nextFlexRect;
        [SerializeField] private RectTransform _itemContainer;
        public RectTransform itemContainer => _itemContainer;

        public ScrollRect scrollRect => GetComponent<ScrollRect>();
        /// <summary>
        /// Returns the object for a data item and its index. Returning null or throwing makes the
        /// list stop rendering at that item.
        /// </summary>
        private Func<object, int, RectTransform> _onRequestItem;

        public Func<object, int, RectTransform> onRequestItem
        {
            set { _onRequestItem = value; }
        }

        /// <summary>
        /// Receives items leaving the list. When it is unset, the items are destroyed instead.
        /// </summary>
        private Action<RectTransform> _onReleaseItem;

        public Action<RectTransform> onReleaseItem
        {
            set { _onReleaseItem = value; }
        }

        /// <summary>
        /// Known sizes by data index, filled from measured preferred sizes or from
        /// OverrideItemSize. Indices absent here count as _minItemSize in every range and length
        /// sum.
        /// </summary>
        Dictionary<int, float> _overrideItemSize = new Dictionary<int, float>();
        private float _minItemSize = 10;
        /// <summary>
        /// Set whenever items are requested or sizes change. The next MakeUpdate then measures
        /// every live item and stores its size.
        /// </summary>
        private bool _itemSizeDirty;

        private void Awake()
        {
            // Builds the hierarchy before OnEnable, which dereferences both spacers.
            Reset();
        }

        /// <summary>
        /// Lets the hierarchy be rebuilt from the inspector's context menu, including in edit mode.
        /// </summary>
        [ContextMenu("Rebuild")]
        void Reconfig()
        {
            Reset();
        }

        /// <summary>
        /// Only fills a spacer reference that is empty. It reuses a child of the content with the
        /// expected name or creates one, then pins it first or last among the content's children so
        /// that the items sit between the two spacers.
        /// </summary>
        private void BuildFlexRect()
        {
            if (_preFlexRect == null)
            {
                Transform tr = scrollRect.content.Find("PreFlexRect");
                if (tr == null)
                {
                    tr = new GameObject("PreFlexRect").AddComponent<RectTransform>();
                    tr.SetParent(scrollRect.content);
                }

                tr.localScale = Vector3.one;
                tr.localPosition = Vector3.zero;
                tr.SetAsFirstSibling();
                _preFlexRect = tr.GetComponent<LayoutElement>();
                if (_preFlexRect == null)
                {
                    _preFlexRect = tr.gameObject.AddComponent<LayoutElement>();
                }
            }


            if (_nextFlexRect == null)
            {
                Transform tr = scrollRect.content.Find("NextFlexRect");
                if (tr == null)
                {
                    tr = new GameObject("NextFlexRect").AddComponent<RectTransform>();
                    tr.SetParent(scrollRect.content);
                }

                tr.localPosition = Vector3.zero;
                tr.localScale = Vector3.one;
                tr.SetAsLastSibling();
                _nextFlexRect = tr.GetComponent<LayoutElement>();
                if (_nextFlexRect == null)
                {
                    _nextFlexRect = tr.gameObject.AddComponent<LayoutElement>();
                }
            }
        }

        void DestroyComponentIfExists<T>(GameObject go) where T : Component
        {
            var comp = go.GetComponent<T>();
            if (comp == null)
            {
                return;
            }

            // Destroy is deferred and meant for play mode, while Reset and Reconfig can also run
            // in the editor, where DestroyImmediate is needed.
            if (Application.isPlaying)
            {
                Destroy(comp);
            }
            else
            {
                DestroyImmediate(comp);
            }
        }

        T AddComponentIfNotExists<T>(GameObject go) where T : Component
        {
            var comp = go.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }

            return go.AddComponent<T>();
        }

        protected void BuildItemContainer()
        {
            if (_itemContainer == null)
            {
                _itemContainer = scrollRect.content.Find("ItemContainer") as RectTransform;
                if (_itemContainer == null)
                {
                    _itemContainer = new GameObject("ItemContainer").AddComponent<RectTransform>();
                    _itemContainer.SetParent(scrollRect.content);
                }
            }

            _itemContainer.localPosition = Vector3.zero;
            _itemContainer.localScale = Vector3.one;
            // Index 1 puts the container right after PreFlexRect, which BuildFlexRect made the
            // first child.
            _itemContainer.SetSiblingIndex(1);
            // Vertical lists stretch items to the container width but do not set their heights, so
            // each item's own size decides the length that MakeUpdate measures. Horizontal lists
            // mirror this.
            if (!_isHorizontal)
            {
                DestroyComponentIfExists<HorizontalLayoutGroup>(_itemContainer.gameObject);
                var vlg = AddComponentIfNotExists<VerticalLayoutGroup>(_itemContainer.gameObject);
                vlg.childControlWidth = true;
                vlg.childControlHeight = false;
                vlg.childForceExpandWidth = true;
                vlg.childForceExpandHeight = false;
            }
            else
            {
                DestroyComponentIfExists<VerticalLayoutGroup>(_itemContainer.gameObject);
                var hlg = AddComponentIfNotExists<HorizontalLayoutGroup>(_itemContainer.gameObject);
                hlg.childControlWidth = false;
                hlg.childControlHeight = true;
                hlg.childForceExpandWidth = false;
                hlg.childForceExpandHeight = true;
            }

            // Fits the container to its children's preferred length on the scroll axis only, so
            // the content's layout sees the true length of the rendered block.
            var csf = AddComponentIfNotExists<ContentSizeFitter>(_itemContainer.gameObject);
            if (_isHorizontal)
            {
                csf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                csf.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
            else
            {
                csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                csf.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
        }

        /// <summary>
        /// Stacks the two spacers and the container with a layout group that controls both child
        /// dimensions, so each spacer's LayoutElement preferred size becomes its actual length, and
        /// fits the content to that total.
        /// </summary>
        protected void BuildContentConfig()
        {
            var contentRect = scrollRect.content;
            var csf = AddComponentIfNotExists<ContentSizeFitter>(contentRect.gameObject);
            if (!_isHorizontal)
            {
                /*垂直列表*/
                csf.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

                DestroyComponentIfExists<HorizontalLayoutGroup>(contentRect.gameObject);
                var vlg = AddComponentIfNotExists<VerticalLayoutGroup>(contentRect.gameObject);
                vlg.childControlWidth = true;
                vlg.childControlHeight = true;
                vlg.childForceExpandWidth = true;
                vlg.childForceExpandHeight = false;
            }
            else
            {
                /*水平列表*/
                csf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                csf.verticalFit = ContentSizeFitter.FitMode.Unconstrained;

                DestroyComponentIfExists<VerticalLayoutGroup>(contentRect.gameObject);
                var hlg = AddComponentIfNotExists<HorizontalLayoutGroup>(contentRect.gameObject);
                hlg.childControlWidth = true;
                hlg.childControlHeight = true;
                hlg.childForceExpandWidth = false;
                hlg.childForceExpandHeight = true;
            }
        }

        /// <summary>
        /// Unity also calls Reset when the component is added or reset in the editor. The order
        /// matters because the container's sibling index assumes the leading spacer is already
        /// first.
        /// </summary>
        void Reset()
        {
            BuildFlexRect();
            BuildItemContainer();
            BuildContentConfig();
        }

        private void OnEnable()
        {
            // The listener is removed again in OnDisable, so enable and disable cycles do not
            // stack listeners.
            _preFlexRect.gameObject.SetActive(true);
            _nextFlexRect.gameObject.SetActive(true);
            scrollRect.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            scrollRect.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnDestroy()
        {
            // Runs before the callbacks are cleared, so live items are handed back through
            // onReleaseItem rather than destroyed.
            RecycleAll();
            _onReleaseItem = null;
            _onRequestItem = null;
            _comparsion = null;
        }

        private void OnValueChanged(Vector2 progress)
        {
            // Scrolling only flags the list, and the window is recalculated once in the next
            // Update.
            _dirty = true;
        }

        public float minItemSize => _minItemSize;

        /// <summary>
        /// Starts over with a copy of the data: it recycles every live item, forgets cached sizes
        /// and marks the render range empty (start 0, end -1), so the next MakeUpdate requests the
        /// whole visible window. A progress of 0 is the start of the list, and minItemSize is the
        /// size assumed for items not yet measured.
        /// </summary>
        public virtual void Setup(object[] datas, float minItemSize, Func<object, object, bool> comparsion, float progress = 0)
        {
            Reset();
            _minItemSize = minItemSize;
            _oldDatas = null;
            _datas = new List<object>(datas);
            _nextFlexRect.preferredHeight = 0;
            _preFlexRect.preferredHeight = 0;
            _dirty = true;
            _renderDataStartIndex = 0;
            _renderDataEndIndex = -1;
            _comparsion = comparsion;
            RecycleAll();
            _overrideItemSize.Clear();
            this.progress = progress;
        }

        private void RecycleAll()
        {
            // Always removes slot 0 until the list is empty. It leaves _renderDataStartIndex and
            // _renderDataEndIndex unchanged.
            while (_renderTransforms.Count > 0)
            {
                RecycleItem(0);
            }
        }

        /// <summary>
        /// Replaced by a new copy on every change, so _oldDatas can keep the previous list for
        /// comparison.
        /// </summary>
        private List<object> _datas;
        private bool _dirty;
        /// <summary>
        /// Decides whether the old and new data at the same index can keep their rendered object;
        /// true means the object is reused.
        /// </summary>
        private Func<object, object, bool> _comparsion;
        /// <summary>
        /// The list from before the last change, or null when there is nothing to compare.
        /// MakeUpdate consumes and clears it.
        /// </summary>
        private List<object> _oldDatas;

        /// <summary>
        /// Live items whose old and new data compare equal at the same index are kept. Cached sizes
        /// stay keyed by index and are not cleared.
        /// </summary>
        public void UpdateDatas(object[] datas)
        {
            _oldDatas = _datas;
            _datas = new List<object>(datas);
            _dirty = true;
        }

        /// <summary>
        /// Data indices that must be rebuilt in the next pass even if _comparsion reports them
        /// equal. An index is removed once it has been rebuilt.
        /// </summary>
        private HashSet<int> _forceDirtyMap = new HashSet<int>();

        /// <summary>
        /// Setting _oldDatas to the current list makes the comparison see each item against itself,
        /// so the marked indices, plus any the comparer rejects, are rebuilt.
        /// </summary>
        public void MarkItemsDirty(int[] itemIndexs)
        {
            for (int i = 0; i < itemIndexs.Length; ++i)
            {
                _forceDirtyMap.Add(itemIndexs[i]);
            }

            _dirty = true;
            _oldDatas = _datas;
        }

        public void MarkItemDirty(int itemIndex)
        {
            _forceDirtyMap.Add(itemIndex);
            _dirty = true;
            _oldDatas = _datas;
        }

        /// <summary>
        /// Keeps the current minimum size and comparer, and resets progress to 0.
        /// </summary>
        public void Clear()
        {
            Setup(new object[0], _minItemSize, _comparsion);
        }

        /// <summary>
        /// Appended items need no size shift, because existing indices stay the same.
        /// </summary>
        public void AppendData(object[] appendDatas)
        {
            _oldDatas = _datas;
            _datas = new List<object>(_oldDatas);
            _datas.AddRange(appendDatas);
            _dirty = true;
        }

        /// <summary>
        /// Front insertion moves every existing item up, so cached sizes are shifted by the
        /// inserted count to stay with their data.
        /// </summary>
        public void InsertDataFront(object[] insertDatas)
        {
            _oldDatas = _datas;
            _datas = new List<object>(_oldDatas);
            _datas.InsertRange(0, insertDatas);
            ShiftItemSizes(0, insertDatas.Length);
            _dirty = true;
        }

        public void InsertData(int index, object[] insertDatas)
        {
            _oldDatas = _datas;
            _datas = new List<object>(_oldDatas);
            _datas.InsertRange(index, insertDatas);
            ShiftItemSizes(index, insertDatas.Length);
            _dirty = true;
        }

        /// <summary>
        /// Rebuilds the map with keys at or after index moved up by count. For example, {3:40,
        /// 5:25} with 2 items inserted at 4 becomes {3:40, 7:25}.
        /// </summary>
        private void ShiftItemSizes(int index, int count)
        {
            var shifted = new Dictionary<int, float>();
            foreach (var pair in _overrideItemSize)
            {
                shifted.Add(pair.Key >= index ? pair.Key + count : pair.Key, pair.Value);
            }

            _overrideItemSize = shifted;
        }

        /// <summary>
        /// The size replaces _minItemSize in every range sum. It also sets _itemSizeDirty, so a
        /// live item's measured size overwrites this value on the next pass.
        /// </summary>
        public void OverrideItemSize(int dataIndex, float size)
        {
            if (!_overrideItemSize.ContainsKey(dataIndex))
            {
                _overrideItemSize.Add(dataIndex, size);
            }
            else if (_overrideItemSize[dataIndex] != size)
            {
                _overrideItemSize[dataIndex] = size;
            }

            _itemSizeDirty = true;
            _dirty = true;
        }

        /// <summary>
        /// Sets only the scrolled axis, leaving the cross axis to the container's layout group.
        /// </summary>
        protected void SetLayoutMinSize(LayoutElement layout, float size)
        {
            if (this._isHorizontal)
            {
                layout.minWidth = size;
            }
            else
            {
                layout.minHeight = size;
            }
        }

        /// <summary>
        /// Live items in data order: slot k holds data index _renderDataStartIndex + k.
        /// </summary>
        private List<RectTransform> _renderTransforms = new List<RectTransform>();

        /// <summary>
        /// Places the new item under the container at siblingIndex and at renderIndex in
        /// _renderTransforms. Any exception, such as a bad dataIndex or an unset callback, is
        /// logged and reported as null, which callers treat as the end of what can be rendered.
        /// </summary>
        RectTransform RequestItem(int dataIndex, int renderIndex, int siblingIndex)
        {
            try
            {
                var data = _datas[dataIndex];
                var localTransform = _onRequestItem(data, dataIndex);
                if (localTransform == null)
                {
                    Debug.LogWarning("Request Item is null");
                    return null;
                }

                // Passing false keeps the item's local values instead of preserving its world
                // position.
                localTransform.SetParent(_itemContainer, false);
                localTransform.SetSiblingIndex(siblingIndex);
                var layout = localTransform.GetComponent<LayoutElement>();
                if (layout == null)
                {
                    // Ensures a LayoutElement exists, so the minimum size set below has a
                    // component to go on.
                    layout = localTransform.gameObject.AddComponent<LayoutElement>();
                }


                _renderTransforms.Insert(renderIndex, localTransform);
                // The new item is unmeasured, so the next pass reads its preferred size.
                _itemSizeDirty = true;
                SetLayoutMinSize(layout, _minItemSize);
                return localTransform;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        void RecycleItem(RectTransform item)
        {
            item.gameObject.SetActive(false);
            if (_onReleaseItem != null)
            {
                _onReleaseItem(item);
            }
            else
            {
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// Returns the removed item's sibling index so that a replacement can be put back in the
        /// same spot.
        /// </summary>
        int RecycleItem(int renderIndex)
        {
            var item = _renderTransforms[renderIndex];
            int siblingIndex = item.GetSiblingIndex();
            _renderTransforms.RemoveAt(renderIndex);
            item.gameObject.SetActive(false);
            if (_onReleaseItem != null)
            {
                _onReleaseItem(item);
            }
            else
            {
                Destroy(item.gameObject);
            }

            return siblingIndex;
        }

        protected float spacing
        {
            // Read from the container's layout group, which BuildItemContainer always adds.
            get { return itemContainer.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing; }
        }

        /// <summary>
        /// Each item's known or minimum size plus one spacing per item, the last included. For
        /// example, 100 unmeasured items with a minimum of 10 and spacing 2 give 1200.
        /// </summary>
        public float contentSize
        {
            get
            {
                float total = 0;
                for (int i = 0; i < _datas.Count; ++i)
                {
                    if (_overrideItemSize.ContainsKey(i))
                    {
                        total += _overrideItemSize[i];
                    }
                    else
                    {
                        total += _minItemSize;
                    }

                    total += spacing;
                }

                return total;
            }
        }

        /// <summary>
        /// 0 is the start and 1 the end on both axes. Vertical ScrollRect positions run from 1 at
        /// the top, so they are inverted: verticalNormalizedPosition 0.25 reads as 0.75.
        /// </summary>
        public float progress
        {
            get
            {
                if (_isHorizontal)
                {
                    return scrollRect.horizontalNormalizedPosition;
                }

                return 1 - scrollRect.verticalNormalizedPosition;
            }
            set
            {
                if (_isHorizontal)
                {
                    scrollRect.horizontalNormalizedPosition = value;
                }
                else
                {
                    scrollRect.verticalNormalizedPosition = 1 - value;
                }
            }
        }

        /// <summary>
        /// Sums size plus spacing from the front and returns the first item whose end passes
        /// preViewSize, with preContentSize set to the length of the items before it. At 12 per
        /// item and preViewSize 450, item 37 ends at 456, giving 37 and 444. If no item passes, it
        /// returns the last index (-1 when empty) with the whole sum.
        /// </summary>
        private int IndexRenderStart(float preViewSize, out float preContentSize)
        {
            float total = 0;
            for (int i = 0; i < _datas.Count; ++i)
            {
                preContentSize = total;
                if (_overrideItemSize.ContainsKey(i))
                {
                    total += _overrideItemSize[i];
                }
                else
                {
                    total += _minItemSize;
                }

                total += spacing;
                if (total > preViewSize)
                {
                    return i;
                }
            }

            preContentSize = total;
            return _datas.Count - 1;
        }

        /// <summary>
        /// Mirrors IndexRenderStart from the back: it returns the last item to render and the
        /// length of the items after it, or 0 when none passes.
        /// </summary>
        private int IndexRenderEnd(float nextViewSize, out float nextContentSize)
        {
            float total = 0;
            for (int i = _datas.Count - 1; i >= 0; --i)
            {
                nextContentSize = total;
                if (_overrideItemSize.ContainsKey(i))
                {
                    total += _overrideItemSize[i];
                }
                else
                {
                    total += _minItemSize;
                }

                total += spacing;
                if (total > nextViewSize)
                {
                    return i;
                }
            }

            nextContentSize = total;
            return 0;
        }

        protected float preFlexPreferSize
        {
            set
            {
                if (_isHorizontal)
                {
                    _preFlexRect.preferredWidth = value;
                }
                else
                {
                    _preFlexRect.preferredHeight = value;
                }
            }
        }

        protected float nextFlexPreferSize
        {
            set
            {
                if (_isHorizontal)
                {
                    _nextFlexRect.preferredWidth = value;
                }
                else
                {
                    _nextFlexRect.preferredHeight = value;
                }
            }
        }

        /// <summary>
        /// MakeUpdate stores this preferred length as the item's size.
        /// </summary>
        protected float GetPreferSize(RectTransform rect)
        {
            if (_isHorizontal)
            {
                return LayoutUtility.GetPreferredWidth(rect);
            }

            return LayoutUtility.GetPreferredHeight(rect);
        }

        public RectTransform viewport
        {
            get { return _viewport; }
            set { _viewport = value; }
        }

        public RectTransform actualViewport
        {
            get
            {
                if (this._viewport == null)
                {
                    return scrollRect.viewport;
                }

                return _viewport;
            }
        }

        protected float viewSize
        {
            get
            {
                if (_isHorizontal)
                {
                    return actualViewport.rect.width;
                }

                return actualViewport.rect.height;
            }
        }

        public int IndexOfData(object data)
        {
            return _datas.IndexOf(data);
        }

        public RectTransform FindTransformByData(object data)
        {
            var index = _datas.IndexOf(data);
            return FindTransformByDataIndex(index);
        }

        /// <summary>
        /// An index outside the live window, including -1 from a failed IndexOf, maps outside the
        /// valid slots and returns null.
        /// </summary>
        public RectTransform FindTransformByDataIndex(int dataIndex)
        {
            int renderIndex = dataIndex - _renderDataStartIndex;
            if (renderIndex < 0 || renderIndex > _renderTransforms.Count - 1)
            {
                return null;
            }

            return _renderTransforms[renderIndex];
        }

        public object GetData(int index)
        {
            if (index < 0 || index >= _datas.Count)
            {
                throw new ArgumentOutOfRangeException("index", "index = " + index);
            }

            return _datas[index];
        }

        /// <summary>
        /// The end index is inclusive, and it is -1 when nothing is rendered after Setup.
        /// </summary>
        private int _renderDataStartIndex = 0;
        private int _renderDataEndIndex;

        public int renderDataStartIndex
        {
            get { return _renderDataStartIndex; }
        }

        public int renderDataEndIndex
        {
            get { return _renderDataEndIndex; }
        }

        /// <summary>
        /// Works in five steps: measure the live items, compute the wanted range, rebuild changed
        /// items in the overlap of the old and new ranges, trim items that fell out at either end,
        /// then request items newly in range. Each step keeps _renderTransforms aligned with
        /// _renderDataStartIndex.
        /// </summary>
        private void MakeUpdate()
        {
            if (_datas == null)
            {
                return;
            }

            // Measuring first lets contentSize and the range search below use the real sizes of
            // what is on screen.
            if (_itemSizeDirty)
            {
                for (int i = _renderDataStartIndex; i <= _renderDataEndIndex; ++i)
                {
                    var localIndex = i - _renderDataStartIndex;
                    var size = GetPreferSize(_renderTransforms[localIndex]);
                    OverrideItemSize(i, size);
                }

                _itemSizeDirty = false;
            }

            var contentSize = this.contentSize;
            var progress = this.progress;
            var viewSize = this.viewSize;
            // The length scrolled past before the viewport and the length left after it. For
            // example, contentSize 1200, viewSize 300 and progress 0.5 give 450 on each side.
            var preViewSize = (contentSize - viewSize) * progress;
            var nextViewSize = contentSize - viewSize - preViewSize;
            float preContentSize;
            float nextContentSize;
            // At 12 per item this yields items 37 to 62 (26 items, 312 units, covering the 300
            // view) and spacers of 444 each, so 444 + 312 + 444 = 1200.
            int startIndex = IndexRenderStart(preViewSize, out preContentSize);
            int endIndex = IndexRenderEnd(nextViewSize, out nextContentSize);
            // For an empty list, IndexRenderStart's -1 is clamped to 0 and IndexRenderEnd's 0 is
            // clamped to -1, leaving an empty range.
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex > _datas.Count - 1)
            {
                endIndex = _datas.Count - 1;
            }

            preFlexPreferSize = preContentSize;
            nextFlexPreferSize = nextContentSize;

            // Items in both ranges are kept unless their data changed. The check runs only when
            // _oldDatas holds a previous list.
            var overlapStart = Mathf.Max(_renderDataStartIndex, startIndex);
            var overlapEnd = Mathf.Min(_renderDataEndIndex, endIndex);
            for (int i = overlapStart; i <= overlapEnd; ++i)
            {
                if (_oldDatas == null || _oldDatas.Count <= 0)
                {
                    break;
                }

                var oldD = _oldDatas[i];
                var newD = _datas[i];
                if (_comparsion(oldD, newD) && !_forceDirtyMap.Contains(i))
                {
                    continue;
                }

                _forceDirtyMap.Remove(i);
                var localIndex = i - _renderDataStartIndex;
                // The replacement takes the same slot and sibling position, so the order stays
                // intact.
                var siblingIndex = RecycleItem(localIndex);
                // On failure, every live item from this slot on is dropped and the range ends just
                // before it.
                if (RequestItem(i, localIndex, siblingIndex) == null)
                {
                    while (_renderTransforms.Count > localIndex)
                    {
                        RecycleItem(localIndex);
                    }

                    _renderDataEndIndex = i - 1;
                    break;
                }
            }

            // Clearing it means that later passes triggered by scrolling do not repeat the
            // comparison.
            _oldDatas = null;
            // The window moved forward. Items are dropped from the front until the first live
            // index reaches startIndex or none are left, and the index is then set outright, which
            // also covers a jump past all live items.
            if (startIndex > _renderDataStartIndex)
            {
                while (_renderTransforms.Count > 0)
                {
                    RecycleItem(0);
                    _renderDataStartIndex++;
                    if (startIndex == _renderDataStartIndex)
                    {
                        break;
                    }
                }

                _renderDataStartIndex = startIndex;
            }

            // The same trimming from the back when the end moved backward.
            if (endIndex < _renderDataEndIndex)
            {
                while (_renderTransforms.Count > 0)
                {
                    RecycleItem(_renderTransforms.Count - 1);
                    _renderDataEndIndex--;
                    if (endIndex == _renderDataEndIndex)
                    {
                        break;
                    }
                }

                _renderDataEndIndex = endIndex;
            }

            // New items are prepended from the nearest index down, each at slot 0 and sibling 0,
            // so the order stays ascending. Capping at endIndex covers a jump to a range wholly
            // before the old one. A failed request moves startIndex past it, which also ends the
            // loop.
            if (startIndex < _renderDataStartIndex)
            {
                for (int i = Mathf.Min(_renderDataStartIndex - 1, endIndex); startIndex <= i; i--)
                {
                    if (RequestItem(i, 0, 0) == null)
                    {
                        startIndex = i + 1;
                    }
                }

                _renderDataStartIndex = startIndex;
            }

            // Items are appended at the last slot and last sibling. Starting at startIndex covers
            // a forward jump where all old items were already recycled, and a failed request ends
            // the loop the same way.
            if (endIndex > _renderDataEndIndex)
            {
                for (int i = Mathf.Max(_renderDataEndIndex + 1, startIndex); endIndex >= i; i++)
                {
                    if (RequestItem(i, _renderTransforms.Count, _itemContainer.childCount) == null)
                    {
                        endIndex = i - 1;
                    }
                }

                _renderDataEndIndex = endIndex;
            }
        }

        private void Update()
        {
            UpdateIfDirty();
        }

        /// <summary>
        /// Public so that callers can apply pending changes at once, for example before looking up
        /// a rendered item, instead of waiting for Update.
        /// </summary>
        public void UpdateIfDirty()
        {
            if (_dirty)
            {
                MakeUpdate();
                _dirty = false;
            }
        }
    }
}
