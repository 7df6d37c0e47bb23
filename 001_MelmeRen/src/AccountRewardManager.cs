/*
 * Keeps the client's account reward state. Two reference tables come from cached resource files
 * that are decrypted and parsed as XML: one-off rewards keyed by RewardType, and periodic rewards
 * keyed by ID. Next to these sit per-account data: counts of rewards received, the current order
 * and time value for each periodic type, and a gift box list. Load rebuilds the tables and clears
 * the counters, and Logout clears the account data but keeps the tables. The periodic lookups
 * index dictionaries directly, so Load and then an order update or server set must run before
 * GetCurrentPeriodicRewardInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static CommonDefine;

/// <summary>
/// A single shared instance is created lazily by the Instance getter on first access, and every
/// caller uses it.
/// </summary>
public class AccountRewardManager
{
    /// <summary>
    /// Cache key passed to ResourceManager for the one-off reward table.
    /// </summary>
    const string rewardinfo_filename = "_RefReward.xts";
    /// <summary>
    /// Cache key for the periodic reward table.
    /// </summary>
    const string periodicrewardinfo_filename = "_RefPeriodicReward.xts";
    
	/// <summary>
	/// Reference data rebuilt by LoadReward, one entry per RewardType.
	/// </summary>
	private Dictionary<RewardType, AccountRewardInfo> m_dictRewardInfo = new Dictionary<RewardType, AccountRewardInfo>();
    /// <summary>
    /// Per account: how many times each reward type has been received, checked against
    /// rewardMaxCount in IsRewardPossible.
    /// </summary>
    private Dictionary<RewardType, int> m_dictReward = new Dictionary<RewardType, int>();

    /// <summary>
    /// Periodic reference data keyed by each Node's ID element.
    /// </summary>
    private Dictionary<int, AccountPeriodicRewardInfo> m_dictPeriodicRewardInfo = new Dictionary<int, AccountPeriodicRewardInfo>();
    /// <summary>
    /// For each periodic type, the ID of its entry whose order is 1, filled by
    /// SetPeriodicRewardMainId.
    /// </summary>
    private Dictionary<PeriodicRewardType, int> m_dictPeriodicRewardMainIdInType = new Dictionary<PeriodicRewardType, int>();
    /// <summary>
    /// Per account: the order of the periodic reward the account is currently on.
    /// </summary>
    private Dictionary<PeriodicRewardType, int> m_dictPeriodicRewardOrder = new Dictionary<PeriodicRewardType, int>();
    /// <summary>
    /// Per account: a time value per periodic type, compared against
    /// TimeHelper.realtimeSinceStartup in UpdatePeriodicRewardInfo.
    /// </summary>
    private Dictionary<PeriodicRewardType, int> m_dictPeriodicRewardRemainTime = new Dictionary<PeriodicRewardType, int>();
    
    /// <summary>
    /// Per account gift box entries, cleared by Logout or ClearGiftBox but not by Load.
    /// </summary>
    private List<AccountGiftBoxInfo> m_listAccountGiftBoxInfo = new List<AccountGiftBoxInfo>();

    private static AccountRewardManager s_instance = null;
	public static AccountRewardManager Instance {
		get {
			if (null == s_instance) {
				s_instance = new AccountRewardManager();
			}
			return s_instance;
		}
	}

    /// <summary>
    /// The main-id map must be cleared before LoadPeriodicReward, because SetPeriodicRewardMainId
    /// fills it with Add, and a second Load would otherwise throw on duplicate keys.
    /// </summary>
    public void Load()
    {
        m_dictReward.Clear();
        m_dictPeriodicRewardMainIdInType.Clear();
        m_dictPeriodicRewardOrder.Clear();
        m_dictPeriodicRewardRemainTime.Clear();

        LoadReward();
        LoadPeriodicReward();
    }

    private void LoadReward()
    {
        m_dictRewardInfo.Clear();

        // Bytes from the resource cache are decrypted, turned into a string and read tag by tag
        // with TinyXmlReader.
        byte[] ciphertext = ResourceManager.Instance.GetCacheData(rewardinfo_filename);
        byte[] plaintext = GalnevexCommon.Galnevex_Xts.Decrypt(ciphertext);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plaintext));
        while (xmlReader.Read())
        {
            // Each opening Node tag starts one record, and the inner loop reads its child tags
            // while Read("Node") returns true.
            if (xmlReader.tagName == "Node")
            {
                if (xmlReader.isOpeningTag)
                {
                    // Node
                    RewardType type = RewardType.Invalid;
                    RewardCostType costType = RewardCostType.Invalid;
                    int cost = 0;
                    int itemId = 0;
                    int itemCnt = 0;
						while (xmlReader.Read("Node"))
						{
							if (xmlReader.tagName == "RewardType")
							{
								if (xmlReader.isOpeningTag)
								{
									// Convert.ToInt32 throws FormatException if the tag content is
									// not an integer, which stops the whole load.
									type = (RewardType)Convert.ToInt32(xmlReader.content);
								}
							}
							if (xmlReader.tagName == "RewardCostType")
							{
								if (xmlReader.isOpeningTag)
								{
									costType = (RewardCostType)Convert.ToInt32(xmlReader.content);
								}
							}
							if (xmlReader.tagName == "RewardCost")
							{
								if (xmlReader.isOpeningTag)
								{
									cost = Convert.ToInt32(xmlReader.content);
								}
							}
							if (xmlReader.tagName == "RewardItemID")
							{
								if (xmlReader.isOpeningTag)
								{
									itemId = Convert.ToInt32(xmlReader.content);
								}
							}
							if (xmlReader.tagName == "RewardCnt")
							{
								if (xmlReader.isOpeningTag)
								{
									itemCnt = Convert.ToInt32(xmlReader.content);
								}
							}
						}

                    // Dictionary.Add throws ArgumentException if two Nodes carry the same
                    // RewardType.
                    m_dictRewardInfo.Add(type, new AccountRewardInfo(type, costType, cost, itemId, itemCnt));
                }
            }
        }
    }

    private void LoadPeriodicReward()
    {
        m_dictPeriodicRewardInfo.Clear();

        // 캐시 정보로 부터 읽음
        byte[] ciphertext = ResourceManager.Instance.GetCacheData(periodicrewardinfo_filename);
        byte[] plaintext = GalnevexCommon.Galnevex_Xts.Decrypt(ciphertext);

        // Parsed the same way as LoadReward, but records are keyed by ID rather than by type.
        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plaintext));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node")
            {
                if (xmlReader.isOpeningTag)
                {
                    // Node
                    int mainId = 0;
                    PeriodicRewardType type = PeriodicRewardType.Invalid;
                    int cycle = 0;
                    int order = 0;
                    RewardCostType costType = RewardCostType.Invalid;
                    int cost = 0;
                    int itemId = 0;
					while (xmlReader.Read("Node"))
					{
						if (xmlReader.tagName == "ID")
						{
							if (xmlReader.isOpeningTag)
							{
								mainId = Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardType")
						{
							if (xmlReader.isOpeningTag)
							{
								type = (PeriodicRewardType)Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardCycle")
						{
							if (xmlReader.isOpeningTag)
							{
								cycle = Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardSequence")
						{
							if (xmlReader.isOpeningTag)
							{
								order = Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardCostType")
						{
							if (xmlReader.isOpeningTag)
							{
								costType = (RewardCostType)Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardCost")
						{
							if (xmlReader.isOpeningTag)
							{
								cost = Convert.ToInt32(xmlReader.content);
							}
						}
						if (xmlReader.tagName == "RewardItemID")
						{
							if (xmlReader.isOpeningTag)
							{
								itemId = Convert.ToInt32(xmlReader.content);
							}
						}
					}

                    // Two Nodes with the same ID make Add throw.
                    m_dictPeriodicRewardInfo.Add(mainId, new AccountPeriodicRewardInfo(type, cycle, order, costType, cost, itemId));
                }
            }
        }

        // Runs only after every Node is stored, so the order-1 entries of all types are present.
        SetPeriodicRewardMainId();
    }

    private void SetPeriodicRewardMainId()
    {
        foreach(KeyValuePair<int, AccountPeriodicRewardInfo> eachInfo in m_dictPeriodicRewardInfo)
        {
            // Two entries of one type that both have order 1 make Add throw.
            if (eachInfo.Value.rewardOrder == 1)
            {// 첫번째 순서가 해당 타입에서 시작되는 Main Id
                m_dictPeriodicRewardMainIdInType.Add(eachInfo.Value.rewardType, eachInfo.Key);
            }
        }
    }

    /// <summary>
    /// Builds the path of the reward table file inside Unity's temporary cache folder.
    /// </summary>
    private string RewardInfoFilePath
    {
        get
        {
            return Path.Combine(UnityEngine.Application.temporaryCachePath, rewardinfo_filename);
        }
    }

    /// <summary>
    /// Reference tables stay loaded, so after logging back in only the account data needs setting
    /// again.
    /// </summary>
    public void Logout()
    {
        m_dictReward.Clear();
        m_dictPeriodicRewardMainIdInType.Clear();
        m_dictPeriodicRewardOrder.Clear();
        m_dictPeriodicRewardRemainTime.Clear();

        m_listAccountGiftBoxInfo.Clear();
    }

    /// <summary>
    /// The first reward of a type stores 1, and each later call adds one.
    /// </summary>
    public void Reward(RewardType type)
    {
		if (!m_dictReward.ContainsKey(type))
		{
			m_dictReward.Add(type, 1);
		}
		else
		{
            m_dictReward[type]++;
		}
    }

    /// <summary>
    /// Refuses the reward when the shard disallows rewards or the type has no table entry. Allows
    /// it when no count is recorded yet. Otherwise a max of 0 means no limit; for example, a max of
    /// 3 allows a count of 2 and refuses a count of 3.
    /// </summary>
    public bool IsRewardPossible(RewardType type)
    {
        if (!ShardConfigInfo.Instance.CanRecvReward)
        {  // 샤드에 설정된 리워드 가능 여부에 따라 가능/불가
            return false;
        }

        AccountRewardInfo rewardInfo = GetRewardInfo(type);
        if (rewardInfo == null)
            return false;

        int maxCount = rewardInfo.rewardMaxCount;

        if (!m_dictReward.ContainsKey(type))
        {
            return true;
        }
        int rewardCount = m_dictReward[type];

        return (maxCount == 0 || maxCount > rewardCount);
    }

    // AccountRewardInfo
    public AccountRewardInfo GetRewardInfo(RewardType rewardType)
    {
        AccountRewardInfo rewardInfo = null;
        if (m_dictRewardInfo.TryGetValue(rewardType, out rewardInfo))
        {
            return rewardInfo;
        }

        return null;
    }

    // 현재 상태에서 다음에 지급 가능한 InviteFriend을 찾아 리워드를 리턴, 해당 리워드가 참조하는 RewardCostType이 유저Arg의 값과 일치하지 않을 경우 null. (NGUI 서버선택 UI에서 재화(리워드 코스트 타입)에 맞는 리워드 정보를 표시하기 위하여 작성)
    public AccountRewardInfo GetInviteFriendRewardInfo(RewardCostType costType, int currentInviteFriendCount)
    {
        List<AccountRewardInfo> targetRewardContainer = new List<AccountRewardInfo>();
        if (GetInviteFriendCount(RewardType.InviteFriends_3) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_3));
        }
        if (GetInviteFriendCount(RewardType.InviteFriends_5) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_5));
        }
        if (GetInviteFriendCount(RewardType.InviteFriends_10) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_10));
        }
        if (GetInviteFriendCount(RewardType.InviteFriends_20) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_20));
        }
        if (GetInviteFriendCount(RewardType.InviteFriends_30) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_30));
        }
        if (GetInviteFriendCount(RewardType.InviteFriends_40) > currentInviteFriendCount)
        {
            targetRewardContainer.Add(GetRewardInfo(RewardType.InviteFriends_40));
        }

        foreach (AccountRewardInfo eachRewardInfo in targetRewardContainer)
        {
            if (eachRewardInfo == null)
            {
				continue;
            }
            if (eachRewardInfo.rewardCostType == costType)
            {
                return eachRewardInfo;
            }
        }
        return null;
    }

    // 현재 상태에서 다음에 지급 가능한 InviteFriend을 찾아 리워드를 리턴, 해당 리워드가 참조하는 RewardCostType이 유저Arg의 값과 일치하지 않을 경우 0.
    public int GetInviteFriendRewardCost(RewardCostType costType, int currentInviteFriendCount)
    {
        AccountRewardInfo rewardInfo = GetInviteFriendRewardInfo(costType, currentInviteFriendCount);
        if (rewardInfo == null)
        {
            return 0;
        }
        return rewardInfo.rewardCost;
    }

    // 현재 상태에서 다음에 지급 가능한 InviteFriend을 찾아 리워드를 리턴. (NGUI 서버선택 UI에서 재화(리워드 코스트 타입)에 맞는 리워드 정보를 표시하기 위하여 작성)
    public bool GetNextInviteFriendReward(int currentInviteFriendCount, out AccountRewardInfo rewardInfo)
    {
        if (GetInviteFriendCount(RewardType.InviteFriends_3) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_3);
        }
        else if (GetInviteFriendCount(RewardType.InviteFriends_5) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_5);
        }
        else if (GetInviteFriendCount(RewardType.InviteFriends_10) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_10);
        }
        else if (GetInviteFriendCount(RewardType.InviteFriends_20) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_20);
        }
        else if (GetInviteFriendCount(RewardType.InviteFriends_30) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_30);
        }
        else if (GetInviteFriendCount(RewardType.InviteFriends_40) > currentInviteFriendCount)
        {
            rewardInfo = GetRewardInfo(RewardType.InviteFriends_40);
        }
        else
        {
            rewardInfo = null;
        }

        return rewardInfo != null;
    }
	
	/// <summary>
	///  리워드 Count 설정
	/// </summary>
	/// <param name="rewardType">Reward종류(Connect, InviteFriends, InputAccountInfo, Rename)</param>
	public void SetRewardInfo(RewardType rewardType, int count)
	{
		if (!m_dictReward.ContainsKey(rewardType))
		{
			m_dictReward.Add(rewardType, count);
		}
		else
		{
			m_dictReward[rewardType] = count;
		}
	}
	
	/// <summary>
	/// 초대 친구 보상을 받기 위한 Count 리턴
	/// </summary>
	/// <param name="rewardType">Reward종류(Connect, InviteFriends, InputAccountInfo, Rename)</param>
	/// <returns>해당 리워드를 받기 위한 초대 친구수</returns>
	public int GetInviteFriendCount(RewardType rewardType)
	{
		int inviteFriendCount = 0;
		
		if (rewardType == RewardType.InviteFriends_3)
		{
			inviteFriendCount = 3;
		}
		else if (rewardType == RewardType.InviteFriends_5)
		{
			inviteFriendCount = 5;
		}
		else if (rewardType == RewardType.InviteFriends_10)
		{
			inviteFriendCount = 10;
		}
		else if (rewardType == RewardType.InviteFriends_20)
		{
			inviteFriendCount = 20;
		}
		else if (rewardType == RewardType.InviteFriends_30)
		{
			inviteFriendCount = 30;
		}
		else if (rewardType == RewardType.InviteFriends_40)
		{
			inviteFriendCount = 40;
		}
		
		return inviteFriendCount;
	}
    #region PeriodicReward
    /// <summary>
    /// 정기 보상 순서, 시각 갱신
    /// </summary>
    public void UpdatePeriodicRewardInfo()
    {
        for (int rewardType = 0; rewardType < 1; ++rewardType)
        {
            PeriodicRewardType type = (PeriodicRewardType)rewardType;

            // 보상 정보
            AccountPeriodicRewardInfo rewardInfo
                = m_dictPeriodicRewardInfo[m_dictPeriodicRewardMainIdInType[type]];

            // 클라이언트와 서버의 동기화를 위해 서버에서 오는 시간으론 획득할 수 없고 리워드 Xts의 정보를 이용하여 갱신
            int resetTime = (int)TimeHelper.ConvertDaysToSeconds(rewardInfo.rewardCycle);

            // Three cases. With both order and time known, once realtimeSinceStartup reaches the
            // stored value, the order returns to 1 and the time becomes resetTime. With only the
            // order known, just the time is filled in. With neither known, the order starts at 1
            // with resetTime.
            if (m_dictPeriodicRewardOrder.ContainsKey(type))
            {
                if (m_dictPeriodicRewardRemainTime.ContainsKey(type))
                {
                    // 순서 리셋 시간 체크
                    if (TimeHelper.realtimeSinceStartup - m_dictPeriodicRewardRemainTime[type] >= 0.0f)
                    {
                        m_dictPeriodicRewardOrder[type] = 1;                // 초기화
                        m_dictPeriodicRewardRemainTime[type] = resetTime;   // 재설정
                    }
                }
                else
                {
                    m_dictPeriodicRewardRemainTime.Add(type, resetTime);
                }
            }
            else
            {
                m_dictPeriodicRewardOrder.Add(type, 1);
                if (!m_dictPeriodicRewardRemainTime.ContainsKey(type))
                {
                    m_dictPeriodicRewardRemainTime.Add(type, 0);
                }
                m_dictPeriodicRewardRemainTime[type] = resetTime;
            }
        }
    }

    /// <summary>
    /// 갱신된 정기 보상 순서가 현재 리워드 순서에 해당하는 보상 정보 추출
    /// </summary>
    /// <param name="rewardType">정기보상 타입</param>
    /// <returns>해당 보상 정보, 없으면 null</returns>
    public AccountPeriodicRewardInfo GetCurrentPeriodicRewardInfo(PeriodicRewardType rewardType)
    {
        // Throws if no order is stored for the type, so UpdatePeriodicRewardInfo,
        // SetPeriodicRewardInfo or RewardPeriodic must run first. The scan returns null when the
        // order passes the last entry, for example order 8 when the type has 7 entries.
        int rewardOrder = m_dictPeriodicRewardOrder[rewardType];

        foreach (AccountPeriodicRewardInfo eachRewardInfo in m_dictPeriodicRewardInfo.Values)
        {
            if (eachRewardInfo.rewardType == rewardType)
            {
                if (eachRewardInfo.rewardOrder == rewardOrder)
                {
                    return eachRewardInfo;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 정기 보상 정보 설정
    /// </summary>
    /// <param name="rewardType">정기 보상 종류</param>
    /// <param name="seq">정기 보상 순서</param>
    /// <param name="time">리워드 갱신 시간</param>
    public void SetPeriodicRewardInfo(PeriodicRewardType rewardType, int seq, int time)
    {
        if (!m_dictPeriodicRewardOrder.ContainsKey(rewardType))
        {
            m_dictPeriodicRewardOrder.Add(rewardType, seq);
        }
        else
        {
            m_dictPeriodicRewardOrder[rewardType] = seq;
        }

        if (!m_dictPeriodicRewardRemainTime.ContainsKey(rewardType))
        {
            m_dictPeriodicRewardRemainTime.Add(rewardType, time);
        }
        else
        {
            m_dictPeriodicRewardRemainTime[rewardType] = time;
        }
    }

    /// <summary>
    /// 이벤트 타입의 리워드 지급
    /// </summary>
    public void RewardPeriodic(PeriodicRewardType rewardType, int remainTime)
    {
		// 순서를 하나 증가 시키고 리워드 가능 시각을 갱신
		if (!m_dictPeriodicRewardOrder.ContainsKey(rewardType))
		{
			// A missing order counts as 1 and is advanced at once, so 2 is stored.
			m_dictPeriodicRewardOrder.Add(rewardType, 2);
		}
		else
		{
            m_dictPeriodicRewardOrder[rewardType]++;
		}

        if (!m_dictPeriodicRewardRemainTime.ContainsKey(rewardType))
        {
            m_dictPeriodicRewardRemainTime.Add(rewardType, remainTime);
        }
        else
        {
            m_dictPeriodicRewardRemainTime[rewardType] = remainTime;
        }
    }
    #endregion

    #region GiftBox
    /// <summary>
    /// 유저 선물상자 정보 초기화
    /// </summary>
    public void ClearGiftBox()
    {
        // Empties only the gift box and leaves reward counts and periodic progress alone.
        m_listAccountGiftBoxInfo.Clear();
    }

    /// <summary>
    /// 유저 선물 정보 추가
    /// </summary>
    public void AddGiftBox(GiftType giftType, int itemId, long rewardValue, string message)
    {
        // Entries are appended in call order, with no check for duplicates.
        m_listAccountGiftBoxInfo.Add(new AccountGiftBoxInfo(giftType,itemId,rewardValue,message));
    }

    /// <summary>
    /// 유저 선물 정보 리턴
    /// </summary>
    public List<AccountGiftBoxInfo> GetGiftBox()
    {
        // Returns the manager's own list rather than a copy, so a caller's changes alter the
        // stored gift box, and ClearGiftBox or Logout empties the list the caller holds.
        return m_listAccountGiftBoxInfo;
    }
    #endregion
}
