// Stand-in for the XAds AdMob adapters (Google Mobile Ads, not available here): a plain network with no fill,
// so every load fails with AdMob's no-fill error a frame later and mediation falls back to the next adapter.
using System.Threading.Tasks;
using UnityEngine.Events;
using XAds.Mediation;

namespace XAds.Admob
{
    static class AdmobNetwork
    {
        public const string NoFill = "Request Error: No ad to show.";

        public static async void Request(UnityAction<string> completeAction)
        {
            await Task.Yield();
            completeAction(NoFill);
        }
    }

    public class AdmobBannerAdapter : BannerAdapter
    {
        protected override void OnInitialize() { }
        /// <summary>
        /// IsReady is fixed at false in this stub, so XAdMediation's FirstReady never picks these
        /// adapters. A real network adapter reports a placement ready once a load has filled.
        /// </summary>
        public override bool IsReady(string placementId) { return false; }
        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction) { AdmobNetwork.Request(completeAction); }
        protected override void OnRequestShow(string placementId) { }
        protected override void OnRequestHide(string placementId) { }
    }

    public class AdmobInterstAdapter : InterstAdapter
    {
        protected override void OnInitialize() { }
        public override bool IsReady(string placementId) { return false; }
        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction) { AdmobNetwork.Request(completeAction); }
        protected override void OnRequestShow(string placementId) { }
    }

    public class AdmobRewardVideoAdapter : RewardVideoAdapter
    {
        protected override void OnInitialize() { }
        public override bool IsReady(string placementId) { return false; }
        public override bool IsLoading(string placementId) { return false; }
        protected override void OnRequestLoad(string placementId, UnityAction<string> completeAction) { AdmobNetwork.Request(completeAction); }
        protected override void OnRequestShow(string placementId, RewardVideoShowOption option) { option.onComplete?.Invoke(RewardVideoShowResult.Failed); }
    }
}
