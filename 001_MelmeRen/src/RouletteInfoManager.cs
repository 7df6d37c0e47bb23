/*
 * Loads the roulette reward table into a list and serves it as a full array, a Ball-only array or
 * one random entry. Load must run before the getters, since the list starts empty. The roulette
 * price is not part of this table and is read from ShardConfigInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GalnevexCommon;

using MelmeRen;

public class RouletteInfoManager
{
    const string rewardinfo_filename = "_RefRouletteRewardInfo.xts";
    
    private List<CReward> m_listReward = new List<CReward>();
    
    private static RouletteInfoManager s_instance;
    /// <summary>
    /// Created on first access, and every caller shares this one list.
    /// </summary>
    public static RouletteInfoManager Instance
    {
        get
        {
            if(s_instance == null)
                s_instance = new RouletteInfoManager();
            return s_instance;
        }
    }
    
    public void Load()
    {
        LoadRewardInfo();
    }
    
    void LoadRewardInfo()
    {
        // Clearing first means a second Load replaces the table instead of appending duplicates.
        m_listReward.Clear();
        
        byte[] cacheData = ResourceManager.Instance.GetCacheData(rewardinfo_filename);
        byte[] decData = Galnevex_Xts.Decrypt(cacheData);
        
        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decData));
        while(xmlReader.Read())
        {
            if(xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                CReward reward = new CReward();
                
                // Consumes the child tags of the current Node until Read("Node") returns false; a
                // RewardType string outside the four cases leaves Type as the new CReward had it.
                while(xmlReader.Read("Node"))
                {
                    if(xmlReader.tagName == "RewardType" && xmlReader.isOpeningTag)
                    {
                        switch(Convert.ToString(xmlReader.content))
                        {
                        case "Chip":
                            reward.Type = RewardType.Chip;
                            break;
                        case "Ticket":
                            reward.Type = RewardType.Ticket;
                            break;
                        case "Item":
                            reward.Type = RewardType.Item;
                            break;
                        case "Ball":
                            reward.Type = RewardType.Ball;
                            break;
                        }
                    }
                    
                    if(xmlReader.tagName == "RewardKey" && xmlReader.isOpeningTag)
                        reward.Key = Convert.ToInt32(xmlReader.content);
                    
                    if(xmlReader.tagName == "RewardValue"&& xmlReader.isOpeningTag)
                        reward.Value = Convert.ToInt32(xmlReader.content);
                }
                
                // Each Node adds one entry, even when some of its child tags were missing.
                m_listReward.Add(reward);
            }
        }
    }
    
    public CReward[] GetRewardInfos()
    {
        return m_listReward.ToArray();
    }
    
    public CReward GetRandomRewardInfo()
    {
        // Range with integers excludes the upper bound, so a Count of 4 yields index 0 to 3; with
        // an empty list it yields 0 and the indexer throws.
        return m_listReward[UnityEngine.Random.Range(0, m_listReward.Count)];
    }
    
    public CReward[] GetBallRewardInfos()
    {
        List<CReward> tmpList = new List<CReward>();
        
        foreach(CReward reward in m_listReward)
        {
            if(reward.Type == RewardType.Ball)
                tmpList.Add(reward);
        }
        
        return tmpList.ToArray();
    }
    
    public int NeedCash
    {
        // This is ShardConfigInfo's default of 5 until its Load runs, or when its file has no
        // Roulette_SubtractingTheCount entry.
        get { return ShardConfigInfo.Instance.RouletteCost; }
    }
}
