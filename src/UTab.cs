/*
 * Keeps at most one tab button selected among this object's children. Selecting first restores the
 * previous button: normal color, onTabUnselected and an OnTabUnselected message. It then gives the
 * new button the selected color, onTabSelected and an OnTabSelected message. The list is rebuilt
 * lazily from active children that have a Button whenever the children change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UTab : MonoBehaviour {
    [SerializeField] List<Button> _buttons = new List<Button>();
    [SerializeField] EventTab _onTabSelected;
    [SerializeField] EventTab _onTabUnselected;
    [SerializeField] Color _selectedColor;
    [SerializeField] Color _normalColor;
    int _selectedIndex = -1;

    void Start()
    {
        // Select(0) runs first, and its UpdateIfDirty replaces the serialized list with the
        // collected children, so listeners attach to that list. Each lambda captures its own copy
        // of i; otherwise every button would share the final count.
        Select(0);
        for (int i = 0;i<_buttons.Count;i++)
        {
            int index = i;
            _buttons[i].onClick.AddListener(() =>
            {
                Select(index);
            });
        }
    }

    bool _dirty = true;
    
    void UpdateIfDirty()
    {
        if (_dirty)
        {
            Collect();
            _dirty = false;
        }
    }

    void Collect()
    {
        // Read before clearing, so the selection can be found again by reference. For example,
        // selected index 2 becomes 0 if that button is now the first active child.
        var selected = selectedButton;
        _buttons.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var button = child.GetComponent<Button>();
            if (button != null&&child.gameObject.activeSelf)
            {
                _buttons.Add(button);
                if (button == selected)
                {
                    _selectedIndex = _buttons.Count - 1;
                }
            }
        }
    }

    public Button selectedButton {
        get {
            if (_selectedIndex < 0 || _selectedIndex >= _buttons.Count)
                return null;
            return _buttons[_selectedIndex];
        }
    }

    void OnTransformChildrenChanged()
    {
        _dirty = true;
    }

    [Serializable]
    public class EventTab : UnityEvent<Button, int> { }

    public void Select(int index)
    {
        UpdateIfDirty();
        if (_selectedIndex >=0 && _selectedIndex < _buttons.Count)
        {
            var before = _buttons[_selectedIndex];
            onTabUnselected.Invoke(before,_selectedIndex);
            before.GetComponent<Graphic>().color = _normalColor;
            before.SendMessage("OnTabUnselected");
        }
        // Any index is stored, and an out-of-range one such as -1 leaves no tab selected.
        _selectedIndex = index;
        
        if (_selectedIndex >= 0 && _selectedIndex < _buttons.Count)
        {
            var btn = _buttons[_selectedIndex];
            onTabSelected.Invoke(_buttons[index],_selectedIndex);
            btn.GetComponent<Graphic>().color = _selectedColor;
            btn.SendMessage("OnTabSelected");
        }
    }

    public EventTab onTabSelected
    {
        get
        {
            return _onTabSelected;
        }
    }

    public EventTab onTabUnselected
    {
        get
        {
            return _onTabUnselected;
        }
    }
}
