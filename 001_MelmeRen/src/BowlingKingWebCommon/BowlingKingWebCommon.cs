namespace BowlingKingWebCommon
{
    /// <summary>
    /// VersionCheck's "servertype"; the code names no value.
    /// </summary>
    public enum eServerType : byte
    {
    }

    /// <summary>
    /// CheckUserType's "c02"; any other value means neither (the user is registered again).
    /// </summary>
    public enum eUserType
    {
        eUserType_New = 1,
        eUserType_Existing = 2,
    }
}
