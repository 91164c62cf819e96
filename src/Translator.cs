/*
 * Sets the sibling Text from its key once, in Awake only.
 */
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour
{
    public string key = "";

    void Awake()
    {
        GetComponent<Text>().text = StringConfig.GetString(key);
    }
}
