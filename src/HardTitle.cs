/*
 * Shows a difficulty's title string and, when a matching sprite exists, its background.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardTitle : MonoBehaviour
{
	[SerializeField]
	Text _text;

	[SerializeField]
	Sprite[] _bgImages;

	public int hard
	{
		set
		{
			_text.text = StringConfig.GetString("level" + value);
			// Values out of range keep the current sprite.
			if (value >= 0 && value < _bgImages.Length)
			{
				GetComponent<Image>().sprite = _bgImages[value];
			}
		}
	}
}
