/*
 * Shows the first filledCount stars and hides the rest; for example, 2 with 3 stars shows the
 * first two.
 */
using UnityEngine;

public class StarGroup : MonoBehaviour
{
    [SerializeField]
    GameObject[] _filledStars;
    public void Set(int filledCount)
    {
        for (int i = 0; i < _filledStars.Length; ++i)
        {
            _filledStars[i].SetActive(i < filledCount);
        }
    }
}
