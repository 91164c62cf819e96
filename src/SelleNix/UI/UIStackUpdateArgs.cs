/*
 * Field-only data holder: two strings, three bools and a PushMode, with no behaviour.
 */
namespace SelleNix.UI
{
    public class UIStackUpdateArgs
    {
        public string from;
        public string to;
        public bool isBack;
        public PushMode pushMode;
        public bool isShowActionPerformed;
    }
}
