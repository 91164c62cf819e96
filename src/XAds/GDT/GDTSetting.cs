using System.Collections.Generic;
using XAds.Mediation;
using UnityEngine;

namespace XAds.GDT
{
    public class GDTSetting : BaseAdModuleSetting<GDTSetting>
    {


        [System.Serializable]
        public class PlatformSetting
        {
            public Platform platform;
            public string appId;
            public List<BannerSetting> banners;
            public List<RewardVideoSetting> rewardVideos;
            public List<InterstSetting> intersts;


            public BannerSetting FindBanner(string placementID)
            {
                foreach (var item in banners)
                {
                    if (item.placementID == placementID)
                    {
                        return item;
                    }
                }
                return null;
            }
            public RewardVideoSetting FindRewardVideo(string placementID)
            {
                foreach (var item in rewardVideos)
                {
                    if (item.placementID == placementID)
                    {
                        return item;
                    }
                }
                return null;
            }

            public InterstSetting FindInterst(string placementID)
            {
                foreach (var item in intersts)
                {
                    if (item.placementID == placementID)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        [System.Serializable]
        public class BannerSetting
        {
            public string placementID;
            public string posID;
        }
        [System.Serializable]
        public class RewardVideoSetting
        {
            public string placementID;
            public string posID;
        }
        [System.Serializable]
        public class InterstSetting
        {
            public string placementID;
            public string posID;
        }
        public enum Platform
        {
            Android = 1,
            iOS = 2
        }

        [SerializeField]
        List<PlatformSetting> _platforms;
        [SerializeField]
        bool _testMode = true;

        //当前平台设置
        PlatformSetting currentPlatformSetting
        {
            get
            {
                foreach (var item in _platforms)
                {
                    if (item.platform == GDTSetting.platform)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 当前平台GDT ApplicationId
        /// </summary>
        public static string appId
        {
            get
            {
                if (Instance._testMode)
                {
                    return TEST_APP_ID;
                }
                var setting = Instance.currentPlatformSetting;
                if (setting != null)
                {
                    return setting.appId;
                }
                return null;
            }
        }


        public static string GetBannerPosId(string placementID)
        {
            if (Instance._testMode)
            {
                return TEST_UNIFIED_BANNER_ID;
            }
            var platform = Instance.currentPlatformSetting;
            if (platform != null)
            {
                var banner = platform.FindBanner(placementID);
                if (banner != null)
                {
                    return banner.posID;
                }
            }
            return null;
        }
        public static string GetRewardVideoPosId(string placementID)
        {
            if (Instance._testMode)
            {
                return TEST_REWARD_VIDEO_ID;
            }
            var platform = Instance.currentPlatformSetting;
            if (platform != null)
            {
                var rewardVideo = platform.FindRewardVideo(placementID);
                if (rewardVideo != null)
                {
                    return rewardVideo.posID;
                }
            }
            return null;
        }
        public static string GetInterstPosId(string placementID)
        {
            if (Instance._testMode)
            {
                return TEST_UNIFIED_INTERST_ID;
            }
            var platform = Instance.currentPlatformSetting;
            if (platform != null)
            {
                var interst = platform.FindInterst(placementID);
                if (interst != null)
                {
                    return interst.posID;
                }
            }
            return null;
        }


        /*
        * Android JAR测试AppId:1101152570
        * Android JAR测试banner: 4080052898050840
        * Android JAR测试激励视频广告: 6040295592058680
        * Android 测试插屏广告: 4080298282218338
        */
        internal const string TEST_APP_ID = "1101152570";
        internal const string TEST_UNIFIED_BANNER_ID = "4080052898050840";
        internal const string TEST_REWARD_VIDEO_ID = "6040295592058680";
        internal const string TEST_UNIFIED_INTERST_ID = "4080298282218338";



        public const Platform platform =
#if UNITY_EDITOR
        Platform.Android;
#elif UNITY_ANDROID
        Platform.Android;
#else
        Platform.Android;
#endif

        public const bool isPluginEnable =
#if UNITY_EDITOR && GDT
            true;
#elif UNITY_ANDROID
            true;
#else
            false;
#endif
    }
}
