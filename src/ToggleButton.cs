/*
 * A two-state switch driven by the sibling Button, where each click flips isOn. The setter moves
 * the knob to the on or off anchor, recolors this object's Image, shows the matching label and
 * invokes onAction or offAction. While active in the hierarchy, the move and the recolor are
 * 0.2-second tweens; otherwise they are applied directly.
 */
using UnityEngine;
using UAnimation;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {
    [SerializeField] Image _toggle;
    [SerializeField] Text _onText;
    [SerializeField] Text _offText;
    [SerializeField] RectTransform onPosition;
    [SerializeField] RectTransform offPosition;
    [SerializeField] Color _onColor;
    [SerializeField] Color _offColor;
    public UnityEvent onAction;
    public UnityEvent offAction;

    private bool _initilized;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            isOn = !isOn;
        });
        if (!_initilized)
        {
            isOn = true;
            _initilized = true;
        }
    }

    bool _isOn = true;
    public bool isOn {
        get {
            return _isOn;
        }
        set {
            // _initilized lets the first assignment run even when the value is unchanged, so the
            // visuals and events are applied once. Start forces true only if nothing assigned isOn
            // earlier.
            if (_isOn == value && _initilized) return;
            _initilized = true;
            _isOn = value;
            var targetPosition = value?onPosition.anchoredPosition:offPosition.anchoredPosition;
            var targetColor = value?_onColor:_offColor;
            
            if(gameObject.activeInHierarchy){
                Tween.Make(_toggle.gameObject, true).Duration(0.2f).AnchorTo(targetPosition).Go();
                Tween.Make(gameObject).GraphicColorTo(targetColor).Duration(0.2f).Go();
            }
            else{
                _toggle.rectTransform.anchoredPosition = targetPosition;
                GetComponent<Image>().color = targetColor;
            }

            _onText.gameObject.SetActive(value);
            _offText.gameObject.SetActive(!value);

            if (value)
                onAction.Invoke();
            else offAction.Invoke();
        }
    }
}
