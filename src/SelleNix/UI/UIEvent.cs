using System.Collections.Generic;

namespace SelleNix.UI
{
    /// <summary>
    /// What a UIStack tells a view's listeners; the user data is what PushView or PopView was given
    /// (a missing key, or a value of another type, reads as the type's default).
    /// </summary>
    public class UIEvent
    {
        readonly Dictionary<string, object> _userData;

        public UIEvent(UIEventType type, Dictionary<string, object> userData)
        {
            this.type = type;
            _userData = userData;
        }

        public UIEventType type { get; private set; }

        public T GetUserData<T>(string key)
        {
            object value;
            if (_userData != null && _userData.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
