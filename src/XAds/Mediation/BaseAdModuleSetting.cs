using UnityEngine;

namespace XAds.Mediation
{
    /// <summary>An ad module's settings asset, read from Resources under the module's type name.</summary>
    public abstract class BaseAdModuleSetting<T> : ScriptableObject where T : BaseAdModuleSetting<T>
    {
        public static T Instance
        {
            get { return Resources.Load<T>(typeof(T).Name); }
        }
    }
}
