namespace BowlingKingCommon
{
    /// <summary>
    /// How a lane's game ended; any value but ShowDown is a game not played to the end.
    /// </summary>
    public enum eLaneEndType : byte
    {
        eLaneEndType_ShowDown = 1,
    }

    /// <summary>
    /// Game server error codes.
    /// </summary>
    public enum COMMON_ERROR_CODE
    {
        ERROR_FRIEND_BLOCK_MY_ACCOUNT = 1,
    }
}
