/*
 * Shows a single flying digit when an answer is submitted. Static Go raises an event handled by
 * the awake instance, which starts hidden. The digit moves from the button to the selected cell. A
 * wrong digit shakes with an error sound, flies back, hides and then calls onComplete. A correct
 * digit hides, calls onComplete at once and plays a success sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UAnimation;

public class NumberTryer : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    void Awake()
    {
        gameObject.SetActive(false);
        onGo += OnGO;
    }

    void OnDestroy()
    {
        onGo -= OnGO;
    }

    private void OnGO(Vector3 pos, int number, bool isCorrect, Action onComplete)
    {
        var cell = NumberSelector.selectedCell;

        transform.position = pos;
        transform.localRotation = Quaternion.identity;
        gameObject.SetActive(true);
        _text.gameObject.SetActive(number > 0);
        _text.text = number.ToString();

        // Stops any flight still running from an earlier click before this one starts.
        Tween.RemoveAllAnimations(gameObject);

        // Converts the cell position from map space to world space, then into the parent's local
        // space for MoveTo.
        var cellPos = GameUI.current.mapRenderer.transform.localToWorldMatrix.MultiplyPoint3x4(MapRenderer.CalculateCellPosition(cell.row, cell.col));
        var targetPos = gameObject.transform.parent.worldToLocalMatrix.MultiplyPoint3x4(cellPos);
        Tween.Make(gameObject)
            .MoveTo(targetPos)
            .Duration(0.3f)
            .Ease(EaseType.EaseOutCubic)
            .Go(() =>
            {
                if (false == isCorrect)
                {
                    AudioController.Play("error");
                    Tween.Make(gameObject)
                    .RotateTo(new Vector3(0, 0, 30))
                    .Duration(0.5f)
                    .Ease(EaseType.EaseShake)
                    .Go(() =>
                    {
                        Tween.Make(gameObject)
                        .MoveTo(pos)
                        .SetMatrixWorld()
                        .Duration(0.5f)
                        .Ease(EaseType.EaseOutCubic)
                        .Go(() =>
                        {
                            gameObject.SetActive(false);
                            onComplete();
                        });
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                    onComplete();
                    AudioController.Play("correct");
                    // Re-selects the cell captured when the flight began.
                    NumberSelector.selectedCell = cell;
                }
            });
    }

    static event Action<Vector3, int, bool, Action> onGo;

    public static void Go(Vector3 pos, int number, bool correct, Action onComplete)
    {
        onGo?.Invoke(pos, number, correct, onComplete);
    }
}
