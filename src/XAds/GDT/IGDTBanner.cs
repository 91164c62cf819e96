/*
 * Declares the banner contract used by GDTBannerAdapter and DummyBanner, and the screen edges a
 * banner can be placed against.
 */
using UnityEngine.Events;

namespace XAds.GDT
{
    public enum BannerPosition
    {
        Top,
        Bottom
    }
    //https://wiki.open.qq.com/wiki/mobile/%E6%A8%AA%E5%B9%85banner%E5%B9%BF%E5%91%8A#Android_2
    public interface IGDTBanner
    {
        /// <summary>
        /// Load banner
        /// </summary>
        void Load(UnityAction<string> callback);
        void Show();
        void Hide();
        void Destroy();
        /// <summary>
        /// The adapter passes screen pixel offsets with y measured from the top, so Top is (0, 0).
        /// </summary>
        void SetPosition(int x, int y);
    }
}
