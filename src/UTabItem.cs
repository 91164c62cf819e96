/*
 * Receives UTab's OnTabSelected and OnTabUnselected messages and forwards them to UnityEvents set
 * in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class UTabItem : MonoBehaviour {
    [SerializeField]UnityEvent onSelected;
    [SerializeField]UnityEvent onUnselected;

    void OnTabSelected()
    {
        onSelected?.Invoke();
    }

    void OnTabUnselected()
    {
        onUnselected?.Invoke();
    }
}
