/*
 * Binds the cell-background toggle to GameSetting.enableCellBackground, showing sprite 0 when it
 * is enabled and sprite 1 when it is not.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : MonoBehaviour
{
    [SerializeField]
    Toggle _cellBGToggle;
    [SerializeField]
    Image _cellBGImage;
    [SerializeField]
    Sprite[] _cellBGSprites;

    void Start()
    {
        // Set before the listener is added, so initialising the toggle writes nothing back.
        _cellBGToggle.isOn = GameSetting.enableCellBackground;
        _cellBGImage.sprite = GameSetting.enableCellBackground ? _cellBGSprites[0] : _cellBGSprites[1];
        _cellBGToggle.onValueChanged.AddListener(isOn =>
        {
            GameSetting.enableCellBackground = isOn;
            _cellBGImage.sprite = isOn ? _cellBGSprites[0] : _cellBGSprites[1];
        });
    }
}
