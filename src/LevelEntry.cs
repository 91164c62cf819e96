/*
 * Shows one level's progress as a fill bar with a localized label, or a lock icon when the level
 * is locked. Callers pick one label mode: a fraction percentage, a current/total count, an endless
 * tally or the locked text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEntry : MonoBehaviour
{
    public Image rankGold;
    public Text percent;
    public Image lockImage;

    public float completePercent
    {
        set
        {
            // Only values above 1 are clamped, so 1.3 fills fully and prints 100; the int cast
            // truncates, so 0.456 prints 45.
            if (value > 1) { value = 1; }
            rankGold.fillAmount = value;
            percent.text = string.Format(StringConfig.GetString("progress"), (int)(value*100));
        }
    }
    public void SetProgress(int current, int total)
    {
        // Capping current keeps the bar at most full, so 12 of 10 shows 10/10. The float multiply
        // avoids integer division, so 3 of 8 gives 0.375.
        if (current > total) { current = total; }
		rankGold.fillAmount = current * 1.0f / total;
		percent.text = string.Format(StringConfig.GetString("levelProgress"), current + "/" + total);
    }

    public bool isPercentVisible
    {
        set { percent.gameObject.SetActive(value); }
    }
	
    public void SetEndless(int cnt)
    {
		percent.text = string.Format(StringConfig.GetString("endless_total"), cnt);
    }

    public bool isLocked
    {
        set
        {
            // Locking hides the fill bar and shows the lock. Unlocking leaves the label text
            // unchanged until the next progress call.
            rankGold.gameObject.SetActive(!value);
            if (value) {
				percent.text = StringConfig.GetString("locked");
            }
            lockImage.gameObject.SetActive(value);
		}
    }
}
