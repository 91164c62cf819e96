/*
 * Each click flips the shared GameController.markMode flag and swaps the child "Image" sprite to
 * match the new state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarkButton : MonoBehaviour
{

    public Sprite enableImage;
    public Sprite disableImage;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GameController.markMode = !GameController.markMode;
            transform.Find("Image").GetComponent<Image>().sprite = GameController.markMode ? enableImage : disableImage;
        });
    }
}
