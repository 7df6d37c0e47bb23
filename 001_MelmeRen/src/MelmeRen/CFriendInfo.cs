namespace MelmeRen
{
    /// <summary>
    /// A friend (or a friend request to the player) as the game server sends it; BKNetwork turns it
    /// into a FriendInfo.
    /// </summary>
    public class CFriendInfo
    {
        public string UserUID;
        public int UserPID;
        public int FriendType;
        public string FacebookUID;
        public string CountryCode;
        public bool IsAccept;
        public bool IsBlocked;
        public bool IsOnline;
        /// <summary>DateTime ticks.</summary>
        public long LastLoginTime;
    }
}
