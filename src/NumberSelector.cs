/*
 * Holds the one selected cell shared by all callers. Assigning a different cell plays a tap sound,
 * and every assignment raises onCellSelected, even for the same cell or null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NumberSelector
{
    public static event Action<Map.Cell> onCellSelected;

    static Map.Cell _cell;
    public static Map.Cell selectedCell
    {
        get
        {
            return _cell;
        }
        set
        {
            if (_cell != value)
            {
                AudioController.Play("tap");
            }
            _cell = value;
            if (onCellSelected != null)
            {
                onCellSelected(value);
            }
            if (value != null)
            {
                Debug.Log("Select " + value.number);
            }
        }
    }
}
