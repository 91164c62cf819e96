using UnityEngine.Events;

namespace XAds.GDT
{
    public interface GDTInterst
    {
        //
        // Summary:
        //     广告数据是否准备完毕
        bool isReady { get; }

        //
        // Summary:
        //     拉取广告
        //
        // Parameters:
        //   onCompleted:加载成功:NULL,加载失败:错误信息
        void Load(UnityAction<string> onCompleted);
        //
        // Summary:
        //     展示广告
        void Show();
    }
}
