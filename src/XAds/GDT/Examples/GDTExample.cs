/*
 * Sets the mediation layer to use the GDT adapters for banner, reward video and interstitial ads,
 * then wires scene buttons to load and show calls. Start runs the activation before adding any
 * listener, so each button press goes through the GDT adapters. Loads and shows meet through
 * shared placement names.
 */
using UnityEngine;
using UnityEngine.UI;
using XAds.Mediation;
using static XAds.Mediation.RewardVideoAdapter;

namespace XAds.GDT.Examples
{
    public class GDTExample : MonoBehaviour
    {

        /// <summary>
        /// Buttons assigned in the Inspector; Start calls onClick on each wired one, so an
        /// unassigned one throws there.
        /// </summary>
        public Button btnLoad;
        public Button btnShow;
        public Button btnHide;
        public Button btnDestroy;

        public Button btnRVLoad;
        public Button btnRVShow;

        public Button btnInterstLoad;
        public Button btnInterstShow;

        // Use this for initialization
        void Start()
        {
            XAdMediation.ActiveBannerAdapter<GDTBannerAdapter>();
            XAdMediation.ActiveRewardVideoAdapter<GDTRewardVideoAdapter>();
            XAdMediation.ActiveInterstAdapter<GDTInterstAdapter>();

            btnLoad.onClick.AddListener(() =>
            {
                XAdMediation.LoadBanner("Banner", (err) => {
                    // A null or empty error string counts as a successful load.
                    if (string.IsNullOrEmpty(err)) {
                        Debug.Log("Load Banner success");
                    } else {
                        Debug.LogError("Load Banner failed:" + err);                        
                    }
                });
            });
          
            btnShow.onClick.AddListener(() =>
            {
                XAdMediation.ShowBanner("Banner");
            });

            btnHide.onClick.AddListener(() =>
            {
                XAdMediation.HideBanner("Banner");
            });

            btnRVLoad.onClick.AddListener(() =>
            {
                XAdMediation.LoadRewardVideo("RewardVideo", err =>
                {
                    // Logs the callback value whether or not it reports an error.
                    Debug.LogFormat("LoadRewardVideo {0}", err);
                });
            });

            btnRVShow.onClick.AddListener(() =>
            {
                // onComplete receives the show result; only its value is logged here.
                XAdMediation.ShowRewardVideo("RewardVideo", new RewardVideoShowOption()
                {
                    onComplete = res =>
                    {
                        Debug.LogFormat("ShowRewardVideo res = {0}", res);
                    }
                });
            });

            btnInterstLoad.onClick.AddListener(() =>
            {
                XAdMediation.LoadInterst("Interst", err => 
                {
                });
            });

            btnInterstShow.onClick.AddListener(() =>
            {
                // Must use the same placement name as the load call.
                XAdMediation.ShowInterst("Interst");
            });

        }

    }
}
