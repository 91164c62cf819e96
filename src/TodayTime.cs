/*
 * Writes the current local date in short format to this Text each time it is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TodayTime : MonoBehaviour
{
	void OnEnable()
	{
		GetComponent<Text>().text = DateTime.Now.ToShortDateString();
	}
}
