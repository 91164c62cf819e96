/*
 * Fills the rank, name and score texts of one leaderboard row and colors all three together.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    [SerializeField]
    Text _number;
    [SerializeField]
    Text _playerName;
    [SerializeField]
    Text _score;
    static Color normalColor = Color.white;

    public int number
    {
        set
        {
            // The rank is zero-based, so 0 shows "1"; ranks 0 to 2 take their color from
            // GameConstant.LevelColors and the rest are white.
            _number.text = (value + 1).ToString();
            if (value < 3)
            {
                SetColor(GameConstant.LevelColors[value]);
            }
            else
            {
                SetColor(normalColor);
            }
        }
    }

    public string playerName
    {
        set
        {
            _playerName.text = value == null ? "No Name" : value.ToString();
        }
    }

    public int score
    {
        set
        {
            _score.text = value.ToString();
        }
    }

    public void SetColor(Color color)
    {
        _number.color = color;
        _playerName.color = color;
        _score.color = color;
    }

    /// <summary>
    /// Overrides the color the number setter chose, so it must be set after number. Because number
    /// always resets the color, a reused row loses an old highlight.
    /// </summary>
    public bool isSelf
    {
        set
        {
            Color color = (value ? new Color(0xfb / 255f, 0x82 / 255f, 0x28 / 255f) : new Color(0xdd / 255f, 0xdd / 255f, 0xdd / 255f, 1));
            SetColor(color);
        }
    }
}
