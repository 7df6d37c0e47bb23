/*
 * Loads three encrypted stage tables from the resource cache and answers stage queries from them.
 * Load runs LoadStageInfo, LoadSingleStageInfo and LoadStageOpenInfo in turn. Each loader clears
 * its own collection, decrypts its cached file, parses each Node element with TinyXmlReader and
 * stores one record per node. Stage rows go into a list that is searched by ID, entry-fee rows are
 * grouped per stage ID with a fee per play count, and open-day rows map a stage ID to the weekdays
 * flagged 1. The three tables share no state, so each getter reads only what its own loader
 * filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using GalnevexCommon;
using MelmeRen;
/// <summary>
/// Singleton class that stores the stage design data.
/// </summary>
public class StageInfoManager
{
    const string stageinfo_filename = "_RefStage.xts";
    const string singlestageentryfeeinfo_filename = "_RefSingleStageEntryFee.xts";
    const string stageopeninfo_filename = "_RefStageOpen.xts";

    /// <summary>
    /// Stage records in file order; duplicate IDs are all kept, and GetStageInfo returns the first
    /// one.
    /// </summary>
    List<StageInfo> m_listStageInfos = new List<StageInfo>();
    /// <summary>
    /// One holder per stage ID, collecting every fee row that names that StageID.
    /// </summary>
    Dictionary<int, SingleStageEntryFeeInfo> m_dictSingleStageEntryFeeInfos = new Dictionary<int, SingleStageEntryFeeInfo>();
    /// <summary>
    /// Maps a stage ID to its open weekdays; a stage with no open-day row counts as closed on every
    /// day.
    /// </summary>
    Dictionary<int, List<DayOfWeek>> m_dictOpenDayOfWeek = new Dictionary<int, List<DayOfWeek>>();

    string StageInfoFilePath
    {
        get { return Path.Combine(Application.temporaryCachePath, stageinfo_filename); }
    }

    private static StageInfoManager s_instance;

    /// <summary>
    /// Constructor for the StageInfoManager.
    /// This class is meant to be a singleton, so don't use this constructor. Use the Instance property
    /// to get the global instance of this class.
    /// </summary>
    public StageInfoManager()
    {
    }

    /// <summary>
    /// Accesses the global instance for the StageInfoManager.
    /// This class is meant to be a singleton.
    /// </summary>
    public static StageInfoManager Instance
    {
        get
        {
            // Created lazily on first access; instances built with the public constructor hold
            // their own, separate tables.
            if (s_instance == null)
            {
                s_instance = new StageInfoManager();
            }
            return s_instance;
        }
    }

    public void Load()
    {
        LoadStageInfo();
        LoadSingleStageInfo();
        LoadStageOpenInfo();
    }

    void LoadStageInfo()
    {
        m_listStageInfos.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(stageinfo_filename);
        byte[] decryptedData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decryptedData));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                // Each field keeps its default when its column is missing: a RentalFee of 1.0,
                // Invalid stage type and grades, Normal ranking type, 0 for the numbers and empty
                // strings.
                int id = 0;
                string name = string.Empty;
                CommonDefine.StageType stageType = CommonDefine.StageType.Invalid;
                RankingStageType rankingStageType = RankingStageType.Normal;
                int frameCount = 0;
                int prize = 0;
                int entryFee = 0;
                float rentalFee = 1.0f;
                CommonDefine.UserGrade minGrade = CommonDefine.UserGrade.Invalid;
                CommonDefine.UserGrade maxGrade = CommonDefine.UserGrade.Invalid;
                int viewOrder = 0;

                string assetID = string.Empty;
                string stageAssetID = string.Empty;
                bool isTrickshotStage = false;
                bool isExistQuestion = false;
                bool isCanPrePay = false;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                        id = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Name" && xmlReader.isOpeningTag)
                    {
                        name = Convert.ToString(xmlReader.content);
                        // The Name column holds a key, which is replaced at load time by what
                        // DesignDataLocalization.Get returns for it, so StageInfo receives that
                        // text and not the key.
                        name = DesignDataLocalization.Instance.Get(name);
                    }

                    if (xmlReader.tagName == "Type" && xmlReader.isOpeningTag)
                        stageType = (CommonDefine.StageType)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "RankingStageType" && xmlReader.isOpeningTag)
                        rankingStageType = (RankingStageType)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "FrameCnt" && xmlReader.isOpeningTag)
                        frameCount = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Prize" && xmlReader.isOpeningTag)
                        prize = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "EntryFee" && xmlReader.isOpeningTag)
                        entryFee = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "RentalFee" && xmlReader.isOpeningTag)
                        rentalFee = (100 - Convert.ToInt32(xmlReader.content)) / 100.0f;

                    if (xmlReader.tagName == "MinGrade" && xmlReader.isOpeningTag)
                        minGrade = (CommonDefine.UserGrade)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "MaxGrade" && xmlReader.isOpeningTag)
                        maxGrade = (CommonDefine.UserGrade)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "ViewOrder" && xmlReader.isOpeningTag)
                        viewOrder = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "AssetID" && xmlReader.isOpeningTag)
                        assetID = Convert.ToString(xmlReader.content);

                    if (xmlReader.tagName == "StageAssetID" && xmlReader.isOpeningTag)
                        stageAssetID = Convert.ToString(xmlReader.content);

                    if (xmlReader.tagName == "TrickshotID" && xmlReader.isOpeningTag)
                        isTrickshotStage = Convert.ToInt32(xmlReader.content) == 0 ? false : true;

                    if (xmlReader.tagName == "ISQuestionBox" && xmlReader.isOpeningTag)
                        isExistQuestion = Convert.ToInt32(xmlReader.content) == 0 ? false : true;

                    if (xmlReader.tagName == "CanPrePay" && xmlReader.isOpeningTag)
                        isCanPrePay = Convert.ToInt32(xmlReader.content) == 0 ? false : true;
                }

                // The argument order differs from the column order above (asset IDs come before
                // the fees), so any edit here has to follow StageInfo's parameter list.
                m_listStageInfos.Add(new StageInfo(id, name, stageType, rankingStageType,
                                                    assetID, stageAssetID, 
                                                    entryFee, prize, rentalFee, frameCount, minGrade, maxGrade, viewOrder,
                                                    isTrickshotStage, isExistQuestion, isCanPrePay));

            }
        }
    }

    void LoadSingleStageInfo()
    {
        m_dictSingleStageEntryFeeInfos.Clear();
        byte[] cacheData = ResourceManager.Instance.GetCacheData(singlestageentryfeeinfo_filename);
        byte[] decryptedData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decryptedData));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int stageID = 0;
                int playCnt = 0;
                // A fee row with no CostType column is treated as Chip.
                CommonDefine.CostType costType = CommonDefine.CostType.Chip;
                long entryFee = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "StageID" && xmlReader.isOpeningTag)
                        stageID = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "PlayCnt" && xmlReader.isOpeningTag)
                        playCnt = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "CostType" && xmlReader.isOpeningTag)
                        costType = (CommonDefine.CostType)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "EntryFee" && xmlReader.isOpeningTag)
                        entryFee = Convert.ToInt64(xmlReader.content);
                }

                // The first row for a stage creates its holder, and every row then adds its
                // play-count fee to that holder.
                if (!m_dictSingleStageEntryFeeInfos.ContainsKey(stageID))
                    m_dictSingleStageEntryFeeInfos.Add(stageID, new SingleStageEntryFeeInfo(stageID));

                m_dictSingleStageEntryFeeInfos[stageID].AddEntryFee(playCnt, costType, entryFee);
            }
        }
    }

    /// <summary>
    /// Public, so it can be run on its own to rebuild only the open-day table.
    /// </summary>
    public void LoadStageOpenInfo()
    {
        m_dictOpenDayOfWeek.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(stageopeninfo_filename);
        byte[] decryptedData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decryptedData));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                // A fresh list for each row; only a flag of exactly 1 adds its day, so 0, 2 or any
                // other value leaves that day closed.
                List<DayOfWeek> listOpenDayOfWeek = new List<DayOfWeek>();
                int stageID = 0;
                
                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                        stageID = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Monday" && xmlReader.isOpeningTag)
                    {
                        if(Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Monday);
                    }

                    if (xmlReader.tagName == "Tuesday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Tuesday);
                    }

                    if (xmlReader.tagName == "Wednesday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Wednesday);
                    }

                    if (xmlReader.tagName == "Thursday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Thursday);
                    }

                    if (xmlReader.tagName == "Friday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Friday);
                    }

                    if (xmlReader.tagName == "Saturday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Saturday);
                    }

                    if (xmlReader.tagName == "Sunday" && xmlReader.isOpeningTag)
                    {
                        if (Convert.ToInt32(xmlReader.content) == 1)
                            listOpenDayOfWeek.Add(DayOfWeek.Sunday);
                    }
                }

                // A later row with the same stage ID replaces the earlier list; the days are not
                // merged.
                if (m_dictOpenDayOfWeek.ContainsKey(stageID))
                    m_dictOpenDayOfWeek[stageID] = listOpenDayOfWeek;
                else
                    m_dictOpenDayOfWeek.Add(stageID, listOpenDayOfWeek);
            }
        }
    }

    public StageInfo GetStageInfo(int id)
    {
        // A linear scan that returns the first stage with a matching id, or null if none matches.
        foreach (StageInfo stage in m_listStageInfos)
        {
            if (stage.id == id)
                return stage;
        }

        return null;
    }

    public StageInfo[] GetStageInfos()
    {
        // Each call returns a new array, but the StageInfo objects in it are the stored ones, so
        // changes made through them, such as SetUserCount, show up in later lookups.
        return m_listStageInfos.ToArray();
    }

    public void SetUserCount(int id, int count)
    {
        StageInfo stageInfo = GetStageInfo(id);
        // An unknown id is ignored without any error.
        if (stageInfo == null) 
            return;

        stageInfo.SetUserCount(count);
    }

    /// <summary>
    /// 멀티스테이지의 최소 참가비를 구한다
    /// </summary>
    public long GetMultiMinEntryFee()
    {
        // The fee starts at Int64.MaxValue, so with no Multi stage that value is returned; the fee
        // comes from each stage's entryChip, not from the single-stage fee table.
        long fee = Int64.MaxValue;
        foreach (StageInfo stageInfo in m_listStageInfos)
        {
            if (stageInfo.stageType != CommonDefine.StageType.Multi) 
                continue;

            if (fee > stageInfo.entryChip)
                fee = stageInfo.entryChip;
        }

        return fee;
    }

    public EntryFeeInfo GetSingleStageEntryFee(int stageID, int playCnt)
    {
        SingleStageEntryFeeInfo singleStageEntryFeeInfo;
        if (!m_dictSingleStageEntryFeeInfos.TryGetValue(stageID, out singleStageEntryFeeInfo))
            return null;

        // An out-of-range count is clamped to the stage's range; with rows for counts 1 to 5, a
        // playCnt of 8 reads the fee for 5 and a playCnt of 0 reads the fee for 1.
        playCnt = Mathf.Clamp(playCnt, singleStageEntryFeeInfo.minPlayCount, singleStageEntryFeeInfo.maxPlayCount);

        return singleStageEntryFeeInfo.dictEntryFeeInfo[playCnt];

    }

    public long GetSingleStageMaxTotalScore()
    {
        StageInfo[] stageInfos = GetStageInfos();
        // Adds GetMaxScore over the Single stages only; three such stages with 300 each give 900,
        // and with none the result is 0.
        long maxTotalScore = 0;
        foreach (StageInfo stageInfo in stageInfos)
        {            
            if (stageInfo.stageType != CommonDefine.StageType.Single)
                continue;

            maxTotalScore += stageInfo.GetMaxScore();
        }
        return maxTotalScore;
    }

    public bool IsOpenStage(int stageID, DayOfWeek dow)
    {
        List<DayOfWeek> listOpenDayOfWeek = null;
        // True only when the stage has an open-day row that flags dow; a stage with no row returns
        // false.
        if (m_dictOpenDayOfWeek.TryGetValue(stageID, out listOpenDayOfWeek))
            return listOpenDayOfWeek.Contains(dow);

        return false;
    }
}
