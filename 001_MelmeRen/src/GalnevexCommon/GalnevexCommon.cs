using System;

namespace GalnevexCommon
{
    /// <summary>
    /// The store (and so the OS) a build is made for; tables name stores by these numbers.
    /// </summary>
    public enum eStoreType
    {
        eStoreType_Android = 0,
        eStoreType_Facebook = 1,
        eStoreType_Amazon = 2,
        eStoreType_IOS = 3,
    }

    /// <summary>
    /// Cross-promotion events reported to the server.
    /// </summary>
    public enum CPM_EventType
    {
        Login = 0,
        Regist = 1,
    }

    /// <summary>
    /// A cross promotion as the server's PromotionInfos reply gives it.
    /// </summary>
    public class CPM_PromotionInfo
    {
        public string PromotionKey;
        public long BeginTimeSpan;
        public long EndTimeSpan;
        public string ClientToUrl;
        public string ClientToImageUrl;
        public string ClientToOpenStores;
    }

    public static class TimeUtility
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC to a UTC DateTime.
        /// </summary>
        public static DateTime ToDateTime(long utcSeconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(utcSeconds);
        }
    }
}
