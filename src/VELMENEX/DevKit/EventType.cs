namespace VELMENEX.DevKit
{
    /// <summary>
    /// Ad events: exposure, closed, finished, grant reward, no reward, no ad.
    /// </summary>
    public enum EventType
    {
        曝光,
        关闭,
        结束,
        发放奖励,
        不发奖励,
        没有广告
    }
}
