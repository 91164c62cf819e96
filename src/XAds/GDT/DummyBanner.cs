/*
 * A no-op IGDTBanner: Load reports success at once by calling its callback with null, and every
 * other method does nothing.
 */
using UnityEngine.Events;

namespace XAds.GDT
{
    public class DummyBanner : IGDTBanner
    {

        public void Destroy()
        {

        }

        public void Hide()
        {

        }

        public void Load(UnityAction<string> callback)
        {
            callback(null);
        }

        public void SetPosition(int x, int y)
        {

        }

        public void Show()
        {
        }
    }
}
