/*
 * Test screen for a cross-promotion ad. Awake sends the cache and error callbacks to the status
 * label and sets the timing properties, OnInit starts a request, and OnShow displays an ad once
 * one is cached.
 */
using CA;
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public Text status;

    void Awake()
    {
        status.text = "not init";
        CloudAtlas.onAdCached += () =>
        {
            status.text = "Get Ad success,canShow = " + CloudAtlas.canShow;
        };

        CloudAtlas.onRequestError += (obj) =>
        {
            status.text = obj;
        };

        CloudAtlas.internalHour = 0;
        CloudAtlas.internalSessions = 0;
        CloudAtlas.autoDisappearSeconds = 3;
    }
    public void OnInit()
    {
        status.text = "initing...";
        CloudAtlas.Request("googleplay");
    }

    public void OnShow()
    {
        // Show is skipped until an ad is cached, so an early press does nothing.
        if (!CloudAtlas.hasCachedAd)
            return;

        CloudAtlas.Show();
    }

    public void IsInstalled()
    {
        status.text = Database.IsInstalled("com.example.sampleapp1").ToString();
    }
}
