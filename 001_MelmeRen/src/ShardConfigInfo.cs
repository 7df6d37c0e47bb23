/*
 * Holds game-wide settings read from two files: a config table of name/value pairs and a
 * per-language notice table. Load reads the config file first, routing each Node's ConfigName and
 * Value through SetValue into typed fields. It then rebuilds the notice dictionary from the tags
 * that match the current store type. Fields not named in the file keep their initializers, so
 * several getters return defaults before or without Load. The rest is read-only properties over
 * those fields, apart from NoticeListUrl, which picks a URL by the current language with a
 * fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GalnevexCommon;

public class ShardConfigInfo
{
    const string configinfo_filename = "_RefShardConfig.xts";
    const string noticelocale_filename = "_RefNoticeLocale.xts";
    const string defaultLanguage = "English";

    private float m_rebattleWaittingPeriod;
    private float m_startReqWaittingPeriod;
    private float m_roundLimitPeriod;
    
    private float m_collectingCoolTime;
    private long m_collectingReward;
    
    private CommonDefine.CostType m_collectingCoolTimeResetCostType;
    private long m_collectingCoolTimeResetCost;
    private long m_collectingCoolTimeResetReward;
    
    private int m_slotMachineGradeBigWin;
    private int m_slotMachineGradeMegaWin;
    
    private int m_profileAchievementCount;

    private float m_friendBattleWaittingPeriod;
    
    private int m_networkUnhappyTime;

    private bool m_isColletingOn;
    
    private int m_refillLimitCount;
    
    private bool m_canRecvReward;
    
    private bool m_canRecvAdReward;
    
    private bool m_canUseNogutterInMulti;
    
    private CommonDefine.CostType m_rewindCostType;
    
    /// <summary>
    /// This default of 1 and the initializers below survive when the config file lacks the matching
    /// name; fields without an initializer read as zero, false or the enum's zero value.
    /// </summary>
    private int m_avgCalcPlayCount = 1;

    private int m_beginnerStageID = 1;

    private int m_rewindCostValue = 5;
    private int m_rewindPossibleFrame = 2;//재현하기 가능 프레임
    private int m_rewindMaxCount = 1;//재현하기 가능 횟수
    private int m_rouletteCost = 5;
    private int m_sleepUserDayCount = 15;
    private int m_feedUserDayCount = 30;

    // <언어, URL>
    private Dictionary<string, string> m_dictNoticeLocaleInfo = new Dictionary<string, string>();

    private static ShardConfigInfo s_instance;
    /// <summary>
    /// Created lazily on first access and shared by all callers; Load fills it.
    /// </summary>
    public static ShardConfigInfo Instance
    {
        get
        {
            if(s_instance == null)
                s_instance = new ShardConfigInfo();
            return s_instance;
        }
    }

    public void Load()
    {
        LoadShardConfig();
        LoadNoticeLocale();
    }

    void LoadNoticeLocale()
    {
        // Cleared so that a repeated Load rebuilds the table; otherwise Add below would throw on
        // keys already present.
        m_dictNoticeLocaleInfo.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(noticelocale_filename);
        byte[] decData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decData));
        while(xmlReader.Read())
        {
            if(xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                // Reset for each Node; if no notice tag matches the running store type, the entry
                // is stored with empty text.
                string Key = string.Empty;
                string CultureText = string.Empty;

                while(xmlReader.Read("Node"))
                {
                    if(xmlReader.tagName == "Key" && xmlReader.isOpeningTag)
                        Key = Convert.ToString(xmlReader.content);

                    // Only the tag for the running store type is read, so one file serves all four
                    // stores.
                    if(CommonDefine.StoreType == eStoreType.eStoreType_Android && xmlReader.tagName == "Notice_Text_Adnroid" && xmlReader.isOpeningTag)
                        CultureText = Convert.ToString(xmlReader.content);
                    if(CommonDefine.StoreType == eStoreType.eStoreType_Facebook && xmlReader.tagName == "Notice_Text_Facebook" && xmlReader.isOpeningTag)
                        CultureText = Convert.ToString(xmlReader.content);
                    if(CommonDefine.StoreType == eStoreType.eStoreType_Amazon && xmlReader.tagName == "Notice_Text_Amazon" && xmlReader.isOpeningTag)
                        CultureText = Convert.ToString(xmlReader.content);
                    if(CommonDefine.StoreType == eStoreType.eStoreType_IOS && xmlReader.tagName == "Notice_Text_IOS" && xmlReader.isOpeningTag)
                        CultureText = Convert.ToString(xmlReader.content);
                }

                // Dictionary.Add throws ArgumentException if two Nodes share a Key, which aborts
                // the rest of the load.
                m_dictNoticeLocaleInfo.Add(Key, CultureText);
            }
        }
    }

    void LoadShardConfig()
    {
        // Unlike the notice table, nothing is cleared here: a reload overwrites only the names
        // present in the file, and every other field keeps its previous value.
        byte[] cacheData = ResourceManager.Instance.GetCacheData(configinfo_filename);
        byte[] decData = Galnevex_Xts.Decrypt(cacheData);
        
        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decData));

        while(xmlReader.Read())
        {
            if(xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                string configName = string.Empty;
                string value = string.Empty;

                while(xmlReader.Read("Node"))
                {
                    if(xmlReader.tagName == "ConfigName" && xmlReader.isOpeningTag)
                        configName = Convert.ToString(xmlReader.content);

                    if(xmlReader.tagName == "Value" && xmlReader.isOpeningTag)
                        value = xmlReader.content;
                }

                // Called once per Node after all its children are read, so ConfigName and Value
                // may appear in either order inside the Node.
                SetValue(configName, value);
            }
        }
    }

    /// <summary>
    /// Maps one config name to its field by exact, case-sensitive comparison, and ignores unknown
    /// names. An empty or non-numeric value makes Convert throw FormatException, and "2.5" also
    /// throws for the integer fields. The exception leaves SetValue and Load, so one bad row stops
    /// the rest of the file and the notice load.
    /// </summary>
    void SetValue(string configName, string value)
    {
        // The first four names are parsed as doubles and divided by 1000, so 3000 becomes 3.0f and
        // 1500 becomes 1.5f. The long fields still go through Convert.ToInt32, so values beyond
        // the int range throw OverflowException. The two OnOff names give true only for exactly 1,
        // so 0 or 2 give false. The two OSType strings go to CommonDefine.IsValidOsType and its
        // result is stored as is. Any integer casts to CostType, including ones that no member
        // names.
        if(configName == "RebattleWaittingPeriod")
            m_rebattleWaittingPeriod = (float)Convert.ToDouble(value) / 1000.0f;
        else if(configName == "StartReqWaittingPeriod")
            m_startReqWaittingPeriod = (float)Convert.ToDouble(value) / 1000.0f;
        else if(configName == "RoundLimitPeriod")
            m_roundLimitPeriod = (float)Convert.ToDouble(value) / 1000.0f;
        else if(configName == "Collecting_CoolTime")
            m_collectingCoolTime = (float)Convert.ToDouble(value) / 1000.0f;
        else if(configName == "Collecting_Reward")
            m_collectingReward = Convert.ToInt32(value);
        else if(configName == "Collecting_CoolTimeReset_CostType")
            m_collectingCoolTimeResetCostType = (CommonDefine.CostType)Convert.ToInt32(value);
        else if(configName == "Collecting_CoolTimeReset_Cost")
            m_collectingCoolTimeResetCost = Convert.ToInt32(value);
        else if(configName == "Collecting_CoolTimeReset_Reward")
            m_collectingCoolTimeResetReward = Convert.ToInt32(value);
        else if(configName == "SlotMachine_Grade_BigWin")
            m_slotMachineGradeBigWin = Convert.ToInt32(value);
        else if(configName == "SlotMachine_Grade_MegaWin")
            m_slotMachineGradeMegaWin = Convert.ToInt32(value);
        else if(configName == "Opponent_Profile_Achievement_Count")
            m_profileAchievementCount = Convert.ToInt32(value);
        else if(configName == "FriendBattleWaittingPeriod")
            m_friendBattleWaittingPeriod = Convert.ToInt32(value);
        else if(configName == "NetworkUnhappyTime")
            m_networkUnhappyTime = Convert.ToInt32(value);
        else if(configName == "AvgCalcPlayCount")
            m_avgCalcPlayCount = Convert.ToInt32(value);
        else if(configName == "BeginnerStageID")
            m_beginnerStageID = Convert.ToInt32(value);
        else if(configName == "Collecting_OnOff")
            m_isColletingOn = Convert.ToInt32(value) == 1 ? true : false;
        else if(configName == "RefillLimitCnt")
            m_refillLimitCount = Convert.ToInt32(value);
        else if(configName == "Reward_On_OSType")
            m_canRecvReward = CommonDefine.IsValidOsType(Convert.ToString(value));
        else if(configName == "AdReward_On_OSType")
            m_canRecvAdReward = CommonDefine.IsValidOsType(Convert.ToString(value));
        else if(configName == "Multi_UseNogutter_OnOff")
            m_canUseNogutterInMulti = Convert.ToInt32(value) == 1 ? true : false;
        else if(configName == "RollbackFrameCostType")
            m_rewindCostType = (CommonDefine.CostType)Convert.ToInt32(value);
        else if(configName == "RollbackFrameCostAmount")
            m_rewindCostValue = Convert.ToInt32(value);
        else if(configName == "RewindMaxCount")
            m_rewindMaxCount = Convert.ToInt32(value);
        else if(configName == "RewindPossibleFrame")
            m_rewindPossibleFrame = Convert.ToInt32(value);
        else if(configName == "Roulette_SubtractingTheCount")
            m_rouletteCost = Convert.ToInt32(value);
        else if(configName == "FriendQuiescenceDay")
            m_sleepUserDayCount = Convert.ToInt32(value);
        else if(configName == "FriendFeedDay")
            m_feedUserDayCount = Convert.ToInt32(value);
    }



    /// <summary>
    /// Returns the scaled value, so a file value of 3000 reads here as 3.0.
    /// </summary>
    public float RebattleWaittingPeriod
    {
        get { return m_rebattleWaittingPeriod; }
    }
    
    public float StartReqWaittingPeriod
    {
        get { return m_startReqWaittingPeriod; }
    }
    
    public float RoundLimitPeriod
    {
        get { return m_roundLimitPeriod; }
    }
    
    public float CollectingCoolTime
    {
        get { return m_collectingCoolTime; }
    }
    
    public long CollectingReward
    {
        get { return m_collectingReward; }
    }
    
    public CommonDefine.CostType CollectingCoolTimeResetCostType
    {
        get { return m_collectingCoolTimeResetCostType; }
    }
    
    public long CollectingCoolTimeResetCost
    {
        get { return m_collectingCoolTimeResetCost; }
    }
    
    public long CollectingCoolTimeResetReward
    {
        get { return m_collectingCoolTimeResetReward; }
    }
    
    public int SlotMachineGradeBigWin
    {
        get { return m_slotMachineGradeBigWin; }
    }
    
    public int SlotMachineGradeMegaWin
    {
        get { return m_slotMachineGradeMegaWin; }
    }
    
    public int ProfileAchievementCount
    {
        get{ return m_profileAchievementCount; }
    }
    
    public float FriendBattleWaittingPeriod
    {
        get{ return m_friendBattleWaittingPeriod; }
    }
    
    public int NetworkUnhappyTime
    {
        get{ return m_networkUnhappyTime; }
    }
    
    public string NoticeListUrl
    {
        get 
        { 
            string laguangeUrl = string.Empty;

            // Looks up the current language first, then "English". TryGetValue sets the out value
            // to null on a miss, so with neither key present the property returns null rather than
            // the empty string set above.
            if(!m_dictNoticeLocaleInfo.TryGetValue(Localization.instance.currentLanguage, out laguangeUrl))
                m_dictNoticeLocaleInfo.TryGetValue(defaultLanguage, out laguangeUrl);

            return laguangeUrl; 
        }
    }

    public int AvgCalcPlayCount
    {
        get{ return m_avgCalcPlayCount; }
    }

    public int BeginnerStageID
    {
        get { return m_beginnerStageID; }
    }

    public bool IsColletingOn
    {
        get { return m_isColletingOn; }
    }

    /// <summary>
    /// Filled from the RefillLimitCnt entry.
    /// </summary>
    public int RefillLimitCount
    {
        get { return m_refillLimitCount; }
    }

    /// <summary>
    /// Decided once at load by IsValidOsType on the Reward_On_OSType string and not re-evaluated
    /// per call.
    /// </summary>
    public bool CanRecvReward
    {
        get { return m_canRecvReward; }
    }
    public bool CanRecvAdReward
    {
        get { return m_canRecvAdReward; }
    }
    public bool CanUseNogutterInMulti
    {
        get { return m_canUseNogutterInMulti; }
    }
    public CommonDefine.CostType RewindCostType
    {
        get { return m_rewindCostType; }
    }
    /// <summary>
    /// Filled from RollbackFrameCostAmount, and defaults to 5 when that entry is absent.
    /// </summary>
    public int RewindCostValue
    {
        get { return m_rewindCostValue; }
    }
    public int RewindMaxCount
    {
        get { return m_rewindMaxCount; }
    }
    public int RewindPossibleFrame
    {
        get { return m_rewindPossibleFrame; }
    }
    /// <summary>
    /// Read by RouletteInfoManager.NeedCash, and filled from Roulette_SubtractingTheCount.
    /// </summary>
    public int RouletteCost
    {
        get { return m_rouletteCost; }
    }

    /// <summary>
    /// Filled from FriendQuiescenceDay, whose name differs from the property's, and defaults to 15.
    /// </summary>
    public int SleepUserDayCount
    {
        get { return m_sleepUserDayCount; }
    }

    /// <summary>
    /// Filled from FriendFeedDay, and defaults to 30.
    /// </summary>
    public int FeedUserDayCount
    {
        get { return m_feedUserDayCount; }
    }
}
