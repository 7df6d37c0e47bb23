/*
 * Holds stage configuration data. StageInfo stores a stage's assets, chip entry cost and reward,
 * allowed grade range and flags, with checks for whether a player can afford it and is in its
 * grade range. EntryFeeInfo pairs a cost type with an amount, and SingleStageEntryFeeInfo maps
 * play counts to fees for one stage while tracking the smallest and largest play count added.
 */
using UnityEngine;
using MelmeRen;
using System.Collections.Generic;

public class StageInfo
{
    private const string pinPath = "Pin/pin";
    
    public int id;
    public string name;
    public CommonDefine.StageType stageType;
    public string assetID;
    public string stageAssetID;
    public int maxFrame;

    public long entryChip;
    public long winChip;
    public float winChipPercent;
    /// <summary>
    /// The constructor leaves this at 0 until SetUserCount is called.
    /// </summary>
    public int userCount;

    public CommonDefine.UserGrade minGrade;
    public CommonDefine.UserGrade maxGrade;
    
    public int viewOrder;

    public RankingStageType rankingStageType;

    public bool isTrickShot;
    public bool isQuestionBox;

    public bool canPlayViaVideo;

    public StageInfo(int _id, string _name, CommonDefine.StageType _stageType, RankingStageType _rankingStageType, string _assetID, string _stageAssetID, long _entryChip, long _winChip, float _winChipPercent, int _maxFrame, CommonDefine.UserGrade _minGrade, CommonDefine.UserGrade _maxGrade, int _viewOrder, bool _isTrickShot, bool _isQuestionBox, bool _canPlayViaVideo)
    {
        this.id = _id;
        this.name = _name;
        this.stageType = _stageType;
        this.rankingStageType = _rankingStageType;
        this.assetID = _assetID;
        this.stageAssetID = _stageAssetID;
        this.maxFrame = _maxFrame;
        this.entryChip = _entryChip;
        this.winChip = _winChip;
        this.minGrade = _minGrade;
        this.maxGrade = _maxGrade;
        this.viewOrder = _viewOrder;
        this.winChipPercent = _winChipPercent;
        this.isTrickShot = _isTrickShot;
        this.isQuestionBox = _isQuestionBox;
        this.canPlayViaVideo = _canPlayViaVideo;
    }

    /// <summary>
    /// Equality is enough: with an entry cost of 100 and 100 chips held, the stage is playable.
    /// </summary>
    public bool IsPlayPossible(long haveChip)
    {
        return entryChip <= haveChip;
    }

    /// <summary>
    /// Both bounds are inclusive and are compared by enum integer value; if minGrade is above
    /// maxGrade, no grade passes.
    /// </summary>
    public bool IsInGrade(CommonDefine.UserGrade grade)
    {
        if((int)minGrade <= (int)grade && (int)grade <= (int)maxGrade)
        {
            return true;
        }
        return false;
    }

    public void SetUserCount(int _userCount)
    {
        userCount = _userCount;
    }

    /// <summary>
    /// The product is computed in int and then widened to long; for example, 10 frames gives 300.
    /// </summary>
    public long GetMaxScore()
    {
        return maxFrame * 30;
    }
}

public class EntryFeeInfo
{
    public CommonDefine.CostType costType;
    public long costValue;

    // constructor
    public EntryFeeInfo(CommonDefine.CostType _costType, long _costValue)
    {
        this.costType = _costType;
        this.costValue = _costValue;
    }
}

public class SingleStageEntryFeeInfo
{
    public int stageID;
    
    /// <summary>
    /// Keyed by play count.
    /// </summary>
    public Dictionary<int, EntryFeeInfo> dictEntryFeeInfo;
    public int minPlayCount;
    public int maxPlayCount;

    // constructor
    public SingleStageEntryFeeInfo(int _stageID)
    {
        stageID = _stageID;
        dictEntryFeeInfo = new Dictionary<int, EntryFeeInfo>();
        // The starting values are chosen so the first AddEntryFee sets both bounds; if no fee is
        // ever added, they stay at int.MaxValue and 0.
        minPlayCount = int.MaxValue;
        maxPlayCount = 0;
    }

    public void AddEntryFee(int playCount, CommonDefine.CostType costType, long costValue)
    {
        // A repeated play count replaces the earlier fee. Adding counts 3 and then 1 gives
        // minPlayCount 1 and maxPlayCount 3.
        if(dictEntryFeeInfo.ContainsKey(playCount))
        {
            dictEntryFeeInfo[playCount] = new EntryFeeInfo(costType, costValue);
        }
        else
        {
            dictEntryFeeInfo.Add(playCount, new EntryFeeInfo(costType, costValue));
        }
        
        minPlayCount = Mathf.Min(playCount, minPlayCount);
        maxPlayCount = Mathf.Max(playCount, maxPlayCount);
    }    
}
