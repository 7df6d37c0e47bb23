/*
 * Loads mission and reward tables from encrypted cached XML into dictionaries keyed by ID and by
 * sequence, then tracks the current mission and a count of cleared missions. The count selects
 * reward rows: CurrentRewardInfo reads the sequence equal to it and NextRewardInfo the one after.
 * Update zeroes the count whenever the refresh time passes and schedules the next reset a day
 * later. Awake must run to set Instance, and Load must run before SetCurrentMission can find
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
    private const string missioninfo_filename = "_RefMission.xts";
    private const string missionrewardinfo_filename = "_RefMission_Reward.xts";

    /// <summary>
    /// Starts at 0, so the first Update zeroes the count unless SetProgressRefreshTime has already
    /// moved this time forward.
    /// </summary>
    private float m_progressRefreshTime = 0;
    private int m_currentProgress;

    private MissionInfo m_currentMission = null;
    private bool m_isClearCurrentMission = false;

    private Dictionary<int, MissionInfo> m_dictInfo = new Dictionary<int, MissionInfo>();
    private Dictionary<int, MissionRewardInfo> m_dictRewardInfo = new Dictionary<int, MissionRewardInfo>();

    public delegate void VoidDelegate();
    private VoidDelegate m_notifyProgressDelegate;


    public MissionManager()
    {
    }

    private static MissionManager s_instance;
    public static MissionManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    void Update()
    {
        // 86400 seconds is 24 hours, counted on the realtime clock from the moment of the reset.
        if( m_progressRefreshTime <= TimeHelper.realtimeSinceStartup )
        {
            m_currentProgress = 0;
            SetProgressRefreshTime( 86400f );
        }
    }

    public void Load()
    {
        LoadMissionInfo();
        LoadMissionRewardInfo();
    }

    /// <summary>
    /// Reads each Node element's child tags; missing tags keep their defaults of ID 0, empty
    /// strings and false flags. Dictionary.Add throws on a repeated ID.
    /// </summary>
    private void LoadMissionInfo()
    {
        m_dictInfo.Clear();

        var tmpByte = ResourceManager.Instance.GetCacheData( missioninfo_filename );
        var tmpDec = GalnevexCommon.Galnevex_Xts.Decrypt( tmpByte );

        TinyXmlReader tmpXmlReader = new TinyXmlReader( Utility.ToString(tmpDec) );

        while( tmpXmlReader.Read() )
        {
            if( tmpXmlReader.tagName == "Node" && tmpXmlReader.isOpeningTag )
            {
                int id = 0,
                    type = 0;
                string value = string.Empty;
                bool isWin = false;
                string descKey = string.Empty;
                bool isProgress = false;
                while( tmpXmlReader.Read( "Node" ) )
                {
                    if( tmpXmlReader.tagName == "ID" && tmpXmlReader.isOpeningTag )
                        id = System.Convert.ToInt32(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "MissionType" && tmpXmlReader.isOpeningTag )
                        type = System.Convert.ToInt32(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "Value" && tmpXmlReader.isOpeningTag )
                        value = System.Convert.ToString(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "IsWin" && tmpXmlReader.isOpeningTag )
                        isWin = System.Convert.ToInt32(tmpXmlReader.content) == 1 ? true : false;
                    if( tmpXmlReader.tagName == "DescriptionKey" && tmpXmlReader.isOpeningTag )
                        descKey = System.Convert.ToString(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "IsProgress" && tmpXmlReader.isOpeningTag )
                        isProgress = System.Convert.ToInt32(tmpXmlReader.content) == 1 ? true : false;
                }

                m_dictInfo.Add( id, new MissionInfo(id, type, value, isWin, descKey, isProgress) );
            }
        }
    }

    /// <summary>
    /// Same parsing pattern as LoadMissionInfo; rows are keyed by Sequence, so a repeated sequence
    /// throws and a missing one defaults to 0.
    /// </summary>
    private void LoadMissionRewardInfo()
    {
        m_dictRewardInfo.Clear();

        var tmpByte = ResourceManager.Instance.GetCacheData( missionrewardinfo_filename );
        var tmpDec = GalnevexCommon.Galnevex_Xts.Decrypt( tmpByte );

        TinyXmlReader tmpXmlReader = new TinyXmlReader( Utility.ToString(tmpDec) );

        while( tmpXmlReader.Read() )
        {
            if( tmpXmlReader.tagName == "Node" && tmpXmlReader.isOpeningTag )
            {
                int sequence = 0;
                CommonDefine.RewardCostType rewardType = CommonDefine.RewardCostType.Invalid;
                int itemId = 0;
                long amount = 0;

                while( tmpXmlReader.Read( "Node" ) )
                {
                    if( tmpXmlReader.tagName == "Sequence" && tmpXmlReader.isOpeningTag )
                        sequence = System.Convert.ToInt32(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "RewardType" && tmpXmlReader.isOpeningTag )
                        rewardType = (CommonDefine.RewardCostType)System.Convert.ToInt32(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "ItemID" && tmpXmlReader.isOpeningTag )
                        itemId = System.Convert.ToInt32(tmpXmlReader.content);
                    if( tmpXmlReader.tagName == "Amount" && tmpXmlReader.isOpeningTag )
                        amount = System.Convert.ToInt64(tmpXmlReader.content);
                }

                m_dictRewardInfo.Add( sequence, new MissionRewardInfo(sequence, rewardType, itemId, amount) );
            }
        }
    }

    public MissionRewardInfo[] MissionRewardInfos()
    {
        List<MissionRewardInfo> tmpList = new List<MissionRewardInfo>();

        foreach( var tmpInfo in m_dictRewardInfo.Values )
        {
            tmpList.Add( tmpInfo );
        }

        return tmpList.ToArray();
    }

    /// <summary>
    /// With a count of 2 this looks up sequence 3; it returns null when no such row exists, such as
    /// past the last reward.
    /// </summary>
    public MissionRewardInfo NextRewardInfo()
    {
        MissionRewardInfo tmpInfo = null;

        m_dictRewardInfo.TryGetValue( m_currentProgress+1, out tmpInfo );

        return tmpInfo;
    }

    public MissionRewardInfo CurrentRewardInfo()
    {
        MissionRewardInfo tmpInfo = null;

        m_dictRewardInfo.TryGetValue( m_currentProgress, out tmpInfo );

        return tmpInfo;
    }

    /// <summary>
    /// Overwrites the count directly; the daily reset in Update can later zero it.
    /// </summary>
    public void SetClearProgress( int progress )
    {
        m_currentProgress = progress;
    }

    public void SetProgressRefreshTime( float time )
    {
        m_progressRefreshTime = TimeHelper.realtimeSinceStartup + time;
    }

    /// <summary>
    /// An unknown id leaves the current mission null; a found mission has its progress and clear
    /// flag reset.
    /// </summary>
    public void SetCurrentMission( int id )
    {
        m_dictInfo.TryGetValue( id, out m_currentMission );

        if (m_currentMission != null)
            m_currentMission.Reset();
    }

    public MissionInfo CurrentMissionInfo
    {
        get { return m_currentMission; }
    }

    public int CurrentProgress
    {
        get { return m_currentProgress; }
    }

    public void ReSetClearState()
    {
        m_isClearCurrentMission = false;
        m_currentMission = null;
    }

    /// <summary>
    /// Requires a current mission set by SetCurrentMission. The delegate runs after the mission
    /// updates its own state, and the count rises only when isComplete is true, regardless of the
    /// mission's isClear.
    /// </summary>
    public void NotifyMissionProgress( int progress, bool isComplete )
    {
        m_currentMission.NotifyProgress( progress );

        if( m_notifyProgressDelegate != null )
            m_notifyProgressDelegate();

        if (isComplete)
        {
            ++m_currentProgress;
            m_isClearCurrentMission = true;
        }
    }

    public bool IsClearCurrentMission
    {
        get { return m_isClearCurrentMission; }
    }

    /// <summary>
    /// Setting replaces any previous callback; null removes it.
    /// </summary>
    public VoidDelegate NotifyProgressDelegate
    {
        set { m_notifyProgressDelegate = value; }
    }
}
