using UnityEngine;
using UnityEngine.Events;

namespace XAds.GDT
{
    public interface GDTRewardVideo
    {
        /// <summary>
        /// 拉取广告
        /// </summary>
        /// <param name="completeAction">加载成功:null,加载失败:错误信息</param>
        void Load(UnityAction<string> completeAction);
        /// <summary>
        /// 展示广告
        /// </summary>
        /// <param name="options">展示回调</param>
        void Show(RewardVideoShowOptions options);
        /// <summary>
        /// 广告是否在加载中
        /// </summary>
        /// <value></value>
        bool isLoading { get; }
        /// <summary>
        /// 广告是否可以展示
        /// </summary>
        /// <value></value>
        bool isReady { get; }
    }
}
