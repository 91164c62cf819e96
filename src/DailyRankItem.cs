/*
 * Fills one leaderboard row with rank, name and pass time, coloring the player's own row orange
 * and all other rows gray. Ranks arrive zero-based and a rank of 0 shows as NO.1. Rows are created
 * from a prefab by Load.
 */
using static GameNet;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRankItem : MonoBehaviour
{
    [SerializeField]
    Text _rank, _name, _passTime;
    
    static Color normalColor = new Color(88f/255, 88f/255, 88f/255, 1f);
	public void UpdateItemAsSelfNoTime()
	{
        _rank.text = "--";
        _name.text = UserData.playerName;
        _passTime.text = "--";
        Color color = new Color(251f / 255, 130f / 255, 40f / 255);
        _rank.color = color;
        _name.color = color;
        _passTime.color = color;
    }
    
    public void UpdateItemAsSelf(int rank, int passTime)
    {
        // A negative own rank means the player is outside the listed ranks, so it shows NO.100+.
        if (rank >= 0)
        {
            _rank.text = ("NO." + (rank + 1));
        }
        else
        {
            _rank.text = ("NO.100+");
        }

        _name.text = UserData.playerName;
        // Seconds are shown as hh:mm:ss; for example, 125 gives 00:02:05.
        _passTime.text = TimeSpan.FromSeconds(passTime).ToString();
        Color color = new Color(251f / 255, 130f / 255, 40f / 255);
        _rank.color = color;
        _name.color = color;
        _passTime.color = color;
    }

    public void UpdateItem(int rank, DailyResponse.RankItem rankItem, bool self)
    {
        if (rank >= 0)
        {
            _rank.text = ("NO." + (rank+1));
        }
        else
        {
            _rank.text = "";
        }

        // The background image shows only on even rows, which stripes the list: rows 0, 2 and 4
        // are shaded.
        GetComponent<Image>().enabled = rank % 2 == 0;
        _name.text = rankItem.name;
        _passTime.text = TimeSpan.FromSeconds(rankItem.passTime).ToString();
        Color color = self? new Color(251f / 255, 130f / 255, 40f / 255) : normalColor;
        _rank.color = color;
        _name.color = color;
        _passTime.color = color;
    }

    public static DailyRankItem Load()
	{
		return UAssets.LoadInstantiate<DailyRankItem>("Assets/Prefabs/DailyRankItem.prefab");
	}
}
