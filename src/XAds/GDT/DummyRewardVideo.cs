/*
 * A GDTRewardVideo with no native ad behind it: Load marks it ready and reports success with null,
 * Show reports a rewarded close immediately, and isLoading is always false.
 */
using UnityEngine.Events;

namespace XAds.GDT
{
    class DummyRewardVideo : GDTRewardVideo
    {
        bool _loaded;

        public bool isReady => _loaded;

        public void Load(UnityAction<string> completeAction)
        {
            _loaded = true;
            completeAction(null);
        }

        public void Show(RewardVideoShowOptions options)
        {
            options.onClose?.Invoke(true);
        }

        public bool isLoading
        {
            get { return false; }
        }
    }
}
