/*
 * Keeps one registered dialog instance per type in a static map, so dialogs register themselves
 * once and other code can fetch or hide them by type.
 */
using System;
using System.Collections.Generic;
using SelleNix.UI;

/// <summary>
/// 对话框管理器
/// </summary>
public class DialogManager
{

    static private Dictionary<Type, IDialog> _dialogMap = new Dictionary<Type, IDialog>();

    public static void Register<T>(IDialog dialog)
    {
        // Dictionary.Add throws if the same type is registered twice.
        _dialogMap.Add(typeof(T), dialog);
    }

    public static T Load<T>() where T : IDialog
    {
        if (_dialogMap.ContainsKey(typeof(T)))
        {
            return _dialogMap[typeof(T)] as T;
        }
        else
            return null;
    }

    public static void Hide<T>()
    {
        if (_dialogMap.ContainsKey(typeof(T)))
        {
            _dialogMap[typeof(T)].Hide();
        }
    }

}
