/*
 * Static analytics helpers: purchases and a video-play event go to Unity Analytics, and a request
 * event goes to Umeng.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GAnalytics
{
    public static void IAP(string productID,decimal amount)
    {
        // The currency is fixed, so amount must already be in US dollars.
        string currency = "USD";
        Analytics.Transaction(productID, amount, currency);
    }

    public static void PlayVideo()
    {
        var eventData = new Dictionary<string,object>();
        Analytics.CustomEvent("PlayVideo", eventData);
    }

    public static void MakeReq()
    {
        Umeng.Analytics.Event("MakeReq");
    }

    public static void GetRsp()
    {
    }
}
