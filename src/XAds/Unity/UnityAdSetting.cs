/*
 * Holds the Unity Ads configuration: a game ID per platform, a test-mode flag and a list of
 * placement names paired with aliases. After Unity deserializes the asset, the alias list is
 * copied into a dictionary, which GetPlacementAlisName reads. The static gameId and enableTest
 * properties read from the shared Instance supplied by the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using XAds.Mediation;

namespace XAds.Unity
{
    public class UnityAdSetting : BaseAdModuleSetting<UnityAdSetting>, UnityEngine.ISerializationCallbackReceiver
    {
        public enum Platform
        {
            Android = 1,
            iOS = 2,
        }

        /// <summary>
        /// gameId compares against this fixed value, so only an entry marked Android is ever
        /// returned.
        /// </summary>
        public static readonly Platform currentPlatform = Platform.Android;

        [System.Serializable]
        internal class PlatformSetting
        {
            public Platform platform;
            public string gameId;
        }

        [SerializeField]
        private List<PlatformSetting> _platforms;
        [SerializeField]
        private bool _enableTest = true;

        [System.Serializable]
        internal struct PlacementAlias
        {
            public string name;
            public string aliasName;
        }

        [SerializeField]
        private List<PlacementAlias> _placementAlias;

        public void OnBeforeSerialize()
        {
        }

        private Dictionary<string, string> _placementAliasDict = new Dictionary<string, string>();

        public void OnAfterDeserialize()
        {
            _placementAliasDict.Clear();
            if (_placementAlias != null)
            {
                foreach (var pair in _placementAlias)
                {
                    // The indexer assignment means a repeated name keeps the last alias in the
                    // list instead of throwing.
                    _placementAliasDict[pair.name] = pair.aliasName;
                }
            }
        }

        public string GetPlacementAlisName(string placementId)
        {
            if (_placementAliasDict.ContainsKey(placementId))
            {
                return _placementAliasDict[placementId];
            }
            // A placement with no alias is passed through unchanged, for example "rewarded" stays
            // "rewarded".
            return placementId;
        }

        public static string gameId
        {
            get
            {
                foreach (var item in Instance._platforms)
                {
                    if (item.platform == currentPlatform)
                    {
                        return item.gameId;
                    }
                }
                // With no matching entry the adapters pass null on to Advertisement.Initialize.
                return null;
            }
        }

        public static bool enableTest
        {
            get
            {
                return Instance._enableTest;
            }
        }
    }
}
