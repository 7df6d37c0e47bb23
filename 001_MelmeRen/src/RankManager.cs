/*
 * Keeps the client-side ranking state for the two ranking types: tier and reward tables read from
 * cached data files, the current season, the player's own current, previous and history records,
 * and paged ranking lists fetched over the network. The constructor pre-fills every per-type
 * dictionary, and Load must run before any tier or reward lookup, since those index lists that
 * only the loaders fill. RequestRankingList throttles and starts network fetches, and
 * SetRankingList later receives the results. GetRankingList returns a list only after that
 * callback has marked it complete. SetSeasonInfo and SetMyInfo are the entry points that move
 * season and player state forward.
 */
using System;
using System.Collections.Generic;
using MelmeRen;
using GalnevexCommon;
using UnityEngine;

public class RankManager
{
	/// <summary>
	/// Pairs one cached ranking list with a flag. RequestRankingList clears the flag when it sends
	/// a request, and SetRankingList sets it again when any response arrives, successful or not.
	/// </summary>
	public class RankingListInfo
	{
		public bool isUpdateComplete;

		public List<CRankingUserData> list;

		public RankingListInfo(bool _isUpdateComplete, List<CRankingUserData> _list)
		{
			isUpdateComplete = _isUpdateComplete;
			list = _list;
		}
	}

	private const string totalwinningRankingRewardinfo_filename = "_RefRankingRewardInfo.xts";

	private const string singleRankingRewardinfo_filename = "_RefRankingSingleRewardInfo.xts";

	private const string tierinfo_filename = "_RefRankingTierInfo.xts";

	/// <summary>
	/// First-page requests for the same type and list are refused until this many seconds have
	/// passed since the last accepted one.
	/// </summary>
	private const float RankingRequestLimitTime_sec = 60f;

	/// <summary>
	/// Tier numbers run from 1 (best) to 20 (worst), so each band's "Min" tier is numerically
	/// larger than its "Max" tier. For example, Amateur spans tiers 16 to 20.
	/// </summary>
	public const int AmateurMinTier = 20;

	public const int AmateurMaxTier = 16;

	public const int SemiProMinTier = 15;

	public const int SemiProMaxTier = 11;

	public const int ProMinTier = 10;

	public const int ProMaxTier = 6;

	public const int MasterMinTier = 5;

	public const int TopTier = 1;

	public const int UnrankedTier = 0;

	/// <summary>
	/// 100 slots equal 5 pages of 20.
	/// </summary>
	public const int MaxSlotCount = 100;

	public const int MaxSlotCountPerPage = 20;

	public const int MaxPageCount = 5;

	private List<RankingTierInfo> m_listTierInfo = new List<RankingTierInfo>();

	/// <summary>
	/// Lists are kept sorted after loading (Multi by minimum condition, Single by freeset and then
	/// minimum), and the lookup methods rely on that order.
	/// </summary>
	private Dictionary<RankingType, List<RankingRewardInfo>> m_dictRankRewardInfoList = new Dictionary<RankingType, List<RankingRewardInfo>>();

	/// <summary>
	/// Tier-0 placeholder returned wherever the player has no tier. It stays null until
	/// LoadTierInfo runs.
	/// </summary>
	private RankingTierInfo m_unrankedInfo;

	private static RankManager s_instance;

	private Dictionary<RankingType, RankingSeasonInfo> m_dictCurrentSeasonInfo = new Dictionary<RankingType, RankingSeasonInfo>();

	private Dictionary<RankingType, DateTime> m_dictCurrentSeasonEndTime = new Dictionary<RankingType, DateTime>();

	private Dictionary<RankingType, CRankingInfo> m_dictMyInfo = new Dictionary<RankingType, CRankingInfo>();

	private Dictionary<RankingType, CRankingInfo> m_dictMyPrevInfo = new Dictionary<RankingType, CRankingInfo>();

	private Dictionary<RankingType, CRankingUserHistory> m_dictMyHistoryInfo = new Dictionary<RankingType, CRankingUserHistory>();

	private Dictionary<RankingType, Dictionary<RankingListType, RankingListInfo>> m_dictRankingList = new Dictionary<RankingType, Dictionary<RankingListType, RankingListInfo>>();

	/// <summary>
	/// Holds the realtimeSinceStartup value of the last accepted first-page request, or -1 when the
	/// next first-page request must go through.
	/// </summary>
	private Dictionary<RankingType, Dictionary<RankingListType, float>> m_dictLastRankingRequestTime = new Dictionary<RankingType, Dictionary<RankingListType, float>>();

	/// <summary>
	/// Indexed by tier minus 1, so index 0 is tier 1 and index 19 is tier 20.
	/// </summary>
	private static string[] tiericon_sprites = new string[20]
	{
		"GrandMaster", "Master2", "Master3", "Master4", "Master5", "Pro1", "Pro2", "Pro3", "Pro4", "Pro5",
		"SemiPro1", "SemiPro2", "SemiPro3", "SemiPro4", "SemiPro5", "Amature1", "Amature2", "Amature3", "Amature4", "Amature5"
	};

	/// <summary>
	/// Indexed by the RankingTierSection value minus 1 in GetTierPrimeSpriteName, so this order
	/// must follow that enum's numbering.
	/// </summary>
	private static string[] tierprimeicon_sprites = new string[4] { "AmatureA", "SemiProS", "ProP", "GrandMasterG" };

	/// <summary>
	/// Created lazily on first access. The constructor only builds the empty dictionaries, so Load
	/// still has to be called separately.
	/// </summary>
	public static RankManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new RankManager();
			}
			return s_instance;
		}
	}

	private RankManager()
	{
		InitDict();
	}

	public void Load()
	{
		LoadTotalWinningRankRewardInfo();
		LoadSingleRankRewardInfo();
		LoadTierInfo();
	}

	/// <summary>
	/// Adds an entry for RankingType values 0 and 1 and for list types 1 to 3. The accessors index
	/// these dictionaries directly, so a key outside those ranges throws KeyNotFoundException. The
	/// season end time starts at the current time until SetSeasonInfo replaces it.
	/// </summary>
	private void InitDict()
	{
		for (int i = 0; i < 2; i++)
		{
			RankingType type = (RankingType)i;
			m_dictRankRewardInfoList.Add(type, new List<RankingRewardInfo>());
			m_dictCurrentSeasonInfo.Add(type, null);
			m_dictCurrentSeasonEndTime.Add(type, DateTime.Now);
			m_dictMyInfo.Add(type, null);
			m_dictMyPrevInfo.Add(type, null);
			m_dictMyHistoryInfo.Add(type, null);
			Dictionary<RankingListType, RankingListInfo> rankingLists = new Dictionary<RankingListType, RankingListInfo>();
			Dictionary<RankingListType, float> requestTimes = new Dictionary<RankingListType, float>();
			for (int j = 1; j <= 3; j++)
			{
				RankingListType listType = (RankingListType)j;
				rankingLists.Add(listType, new RankingListInfo(false, new List<CRankingUserData>()));
				// -1 marks a list as never requested, so the first first-page request always
				// passes the throttle.
				requestTimes.Add(listType, -1f);
			}
			m_dictRankingList.Add(type, rankingLists);
			m_dictLastRankingRequestTime.Add(type, requestTimes);
		}
	}

	/// <summary>
	/// Reads the cached file, runs it through Galnevex_Xts.Decrypt and then parses it. Each opening
	/// Node tag produces one reward entry from its child tags, and any tag that is missing keeps
	/// its zero or None default. A non-numeric value in a numeric tag makes Convert throw
	/// FormatException.
	/// </summary>
	private void LoadTotalWinningRankRewardInfo()
	{
		m_dictRankRewardInfoList[RankingType.Multi].Clear();
		byte[] cacheData = ResourceManager.Instance.GetCacheData(totalwinningRankingRewardinfo_filename);
		byte[] bytes = Galnevex_Xts.Decrypt(cacheData);
		TinyXmlReader tinyXmlReader = new TinyXmlReader(Utility.ToString(bytes));
		while (tinyXmlReader.Read())
		{
			if (tinyXmlReader.tagName != "Node" || !tinyXmlReader.isOpeningTag)
			{
				continue;
			}
			long conditionValueMin = 0L;
			long conditionValueMax = 0L;
			RewardType elemType = RewardType.None;
			int elemKey = 0;
			long elemValue = 0L;
			while (tinyXmlReader.Read("Node"))
			{
				if (tinyXmlReader.tagName == "ConditionValueByMin" && tinyXmlReader.isOpeningTag)
				{
					conditionValueMin = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "ConditionValueByMax" && tinyXmlReader.isOpeningTag)
				{
					conditionValueMax = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardType" && tinyXmlReader.isOpeningTag)
				{
					string text = Convert.ToString(tinyXmlReader.content);
					// Any reward name not listed here leaves the type as None.
					switch (text)
					{
					case "Chip":
						elemType = RewardType.Chip;
						break;
					case "Ticket":
						elemType = RewardType.Ticket;
						break;
					case "Cash":
						elemType = RewardType.Cash;
						break;
					case "Ball":
						elemType = RewardType.Ball;
						break;
					case "Item":
						elemType = RewardType.Item;
						break;
					}
				}
				if (tinyXmlReader.tagName == "RewardKey" && tinyXmlReader.isOpeningTag)
				{
					elemKey = Convert.ToInt32(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardValue" && tinyXmlReader.isOpeningTag)
				{
					elemValue = Convert.ToInt64(tinyXmlReader.content);
				}
			}
			// Multi rewards have no freeset column, so each entry gets a fixed freeset of 1.
			m_dictRankRewardInfoList[RankingType.Multi].Add(new RankingRewardInfo(1, conditionValueMin, conditionValueMax, elemType, elemKey, elemValue));
		}
		m_dictRankRewardInfoList[RankingType.Multi].Sort(CompareSingleRewardCondition);
	}

	/// <summary>
	/// Parsed the same way as the Multi table, but each entry also reads a FreeSet tag. Sorting by
	/// freeset and then by minimum condition puts each freeset's entries next to each other in
	/// rising order, which TopRewardInfos and SingleRankPlayRewardInfo depend on.
	/// </summary>
	private void LoadSingleRankRewardInfo()
	{
		m_dictRankRewardInfoList[RankingType.Single].Clear();
		byte[] cacheData = ResourceManager.Instance.GetCacheData(singleRankingRewardinfo_filename);
		byte[] bytes = Galnevex_Xts.Decrypt(cacheData);
		TinyXmlReader tinyXmlReader = new TinyXmlReader(Utility.ToString(bytes));
		while (tinyXmlReader.Read())
		{
			if (tinyXmlReader.tagName != "Node" || !tinyXmlReader.isOpeningTag)
			{
				continue;
			}
			short elemFreeSet = 0;
			long elemCMin = 0L;
			long elemCMax = 0L;
			RewardType elemType = RewardType.None;
			int elemKey = 0;
			long elemValue = 0L;
			while (tinyXmlReader.Read("Node"))
			{
				if (tinyXmlReader.tagName == "FreeSet" && tinyXmlReader.isOpeningTag)
				{
					elemFreeSet = Convert.ToInt16(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "ConditionValueByMin" && tinyXmlReader.isOpeningTag)
				{
					elemCMin = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "ConditionValueByMax" && tinyXmlReader.isOpeningTag)
				{
					elemCMax = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardType" && tinyXmlReader.isOpeningTag)
				{
					string text = Convert.ToString(tinyXmlReader.content);
					switch (text)
					{
					case "Chip":
						elemType = RewardType.Chip;
						break;
					case "Ticket":
						elemType = RewardType.Ticket;
						break;
					case "Cash":
						elemType = RewardType.Cash;
						break;
					case "Ball":
						elemType = RewardType.Ball;
						break;
					case "Item":
						elemType = RewardType.Item;
						break;
					}
				}
				if (tinyXmlReader.tagName == "RewardKey" && tinyXmlReader.isOpeningTag)
				{
					elemKey = Convert.ToInt32(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardValue" && tinyXmlReader.isOpeningTag)
				{
					elemValue = Convert.ToInt64(tinyXmlReader.content);
				}
			}
			m_dictRankRewardInfoList[RankingType.Single].Add(new RankingRewardInfo(elemFreeSet, elemCMin, elemCMax, elemType, elemKey, elemValue));
		}
		m_dictRankRewardInfoList[RankingType.Single].Sort(CompareSingleRewardFreesetNCondition);
	}

	/// <summary>
	/// Entries are appended in file order, and lookups use index tier minus 1. The file's nodes
	/// must therefore run from tier 1 upward with no gaps. TierName is replaced by its localized
	/// text before it is stored.
	/// </summary>
	private void LoadTierInfo()
	{
		m_listTierInfo.Clear();
		byte[] cacheData = ResourceManager.Instance.GetCacheData(tierinfo_filename);
		byte[] bytes = Galnevex_Xts.Decrypt(cacheData);
		TinyXmlReader tinyXmlReader = new TinyXmlReader(Utility.ToString(bytes));
		while (tinyXmlReader.Read())
		{
			if (tinyXmlReader.tagName != "Node" || !tinyXmlReader.isOpeningTag)
			{
				continue;
			}
			short elemTier = 0;
			string elemTierName = string.Empty;
			long conditionValueMin = 0L;
			long conditionValueMax = 0L;
			RewardType elemType = RewardType.None;
			int elemKey = 0;
			long elemValue = 0L;
			string conditionType = string.Empty;
			while (tinyXmlReader.Read("Node"))
			{
				if (tinyXmlReader.tagName == "Tier" && tinyXmlReader.isOpeningTag)
				{
					elemTier = Convert.ToInt16(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "TierName" && tinyXmlReader.isOpeningTag)
				{
					elemTierName = Convert.ToString(tinyXmlReader.content);
					elemTierName = DesignDataLocalization.Instance.Get(elemTierName);
				}
				if (tinyXmlReader.tagName == "ConditionValueByMin" && tinyXmlReader.isOpeningTag)
				{
					conditionValueMin = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "ConditionValueByMax" && tinyXmlReader.isOpeningTag)
				{
					conditionValueMax = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardType" && tinyXmlReader.isOpeningTag)
				{
					string text = Convert.ToString(tinyXmlReader.content);
					switch (text)
					{
					case "Chip":
						elemType = RewardType.Chip;
						break;
					case "Ticket":
						elemType = RewardType.Ticket;
						break;
					case "Cash":
						elemType = RewardType.Cash;
						break;
					case "Ball":
						elemType = RewardType.Ball;
						break;
					case "Item":
						elemType = RewardType.Item;
						break;
					}
				}
				if (tinyXmlReader.tagName == "RewardKey" && tinyXmlReader.isOpeningTag)
				{
					elemKey = Convert.ToInt32(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "RewardValue" && tinyXmlReader.isOpeningTag)
				{
					elemValue = Convert.ToInt64(tinyXmlReader.content);
				}
				if (tinyXmlReader.tagName == "ConditionType" && tinyXmlReader.isOpeningTag)
				{
					conditionType = Convert.ToString(tinyXmlReader.content);
				}
			}
			m_listTierInfo.Add(new RankingTierInfo(elemTier, elemTierName, conditionValueMin, conditionValueMax, elemType, elemKey, elemValue, conditionType));
		}
		// Rebuilt on each load with a localized label, tier 0, and zero bounds and reward.
		m_unrankedInfo = new RankingTierInfo(0, Localization.instance.Get("Rand_Unranked"), 0L, 0L, RewardType.None, 0, 0L, string.Empty);
	}

	private void ResetRankingList(RankingType type)
	{
		// Passing an empty list with the None result marks each list complete but empty. It also
		// resets the request time to -1, so the next first-page request always refetches.
		for (int i = 1; i <= 3; i++)
		{
			SetRankingList(RankingListResultType.None, type, (RankingListType)i, new List<CRankingUserData>());
		}
	}

	/// <summary>
	/// Tier 0 returns the unranked placeholder. Any other value indexes the loaded list, so a tier
	/// above the list size throws.
	/// </summary>
	public RankingTierInfo GetRankingTierInfo(short tier)
	{
		if (tier == UnrankedTier)
		{
			return m_unrankedInfo;
		}
		return m_listTierInfo[tier - 1];
	}

	/// <summary>
	/// A first-page request (startIndex 1) is sent only if none was sent before or at least 60
	/// seconds have passed. An accepted one clears the cached list so the response replaces it.
	/// Later pages are sent only if the cache does not reach startIndex yet. For example, a request
	/// starting at 21 goes out when 20 entries are cached but is skipped when 40 are.
	/// </summary>
	public void RequestRankingList(RankingType type, RankingListType listType, int startIndex, int endIndex)
	{
		bool isRequest = false;
		if (startIndex == 1)
		{
			float now = TimeHelper.realtimeSinceStartup;
			if (m_dictLastRankingRequestTime[type][listType] < 0f || now - m_dictLastRankingRequestTime[type][listType] >= RankingRequestLimitTime_sec)
			{
				isRequest = true;
				m_dictLastRankingRequestTime[type][listType] = now;
				m_dictRankingList[type][listType].list.Clear();
			}
		}
		else if (m_dictRankingList[type][listType].list.Count < startIndex)
		{
			isRequest = true;
		}
		if (isRequest)
		{
			// Marking the list incomplete makes GetRankingList return null until SetRankingList
			// handles the response.
			m_dictRankingList[type][listType].isUpdateComplete = false;
			BKNetwork.Instance.RequestRankingList(type, listType, startIndex, endIndex);
		}
	}

	public void SetSeasonInfo(RankingSeasonInfo info)
	{
		// The end time is computed from the local clock at the moment the info arrives plus the
		// remaining span.
		m_dictCurrentSeasonEndTime[info.Type] = DateTime.Now + info.timeSpan;
		// The rollover steps run only when an earlier season was stored and its number differs.
		// The first info received is just stored.
		if (m_dictCurrentSeasonInfo[info.Type] != null && m_dictCurrentSeasonInfo[info.Type].SeasonNumber != info.SeasonNumber)
		{
			switch (info.Type)
			{
			case RankingType.Single:
				StageManager.Instance.ClearSingleStagePlayCnt();
				break;
			case RankingType.Multi:
				break;
			}
			ResetRankingList(info.Type);
			// SetMyInfo moves the old record into the previous slot, and the next line then clears
			// it. The result is an Unregistered record with no previous record.
			SetMyInfo(new CRankingInfo
			{
				State = RankingState.Unregistered,
				Type = info.Type
			});
			m_dictMyPrevInfo[info.Type] = null;
			BKNetwork.Instance.RequestRankingReward();
		}
		m_dictCurrentSeasonInfo[info.Type] = info;
	}

	/// <summary>
	/// Infos whose type is None are ignored. Otherwise the current record becomes the previous one
	/// before it is replaced.
	/// </summary>
	public void SetMyInfo(CRankingInfo info)
	{
		if (info.Type != RankingType.None)
		{
			m_dictMyPrevInfo[info.Type] = m_dictMyInfo[info.Type];
			m_dictMyInfo[info.Type] = info;
		}
	}

	public void SetMyHistoryInfo(CRankingUserHistory info)
	{
		m_dictMyHistoryInfo[info.Type] = null;
		m_dictMyHistoryInfo[info.Type] = info;
	}

	public void ClearMyHistoryInfo()
	{
		for (int i = 0; i < 2; i++)
		{
			m_dictMyHistoryInfo[(RankingType)i] = null;
		}
	}

	public void SetRankingList(RankingListResultType resultType, RankingType type, RankingListType listType, List<CRankingUserData> rankingList)
	{
		// An empty cache takes the incoming list object itself, while later pages are appended to
		// it. The list passed in can therefore end up owned and changed by this cache.
		if (m_dictRankingList[type][listType].list.Count == 0)
		{
			m_dictRankingList[type][listType].list = rankingList;
		}
		else
		{
			m_dictRankingList[type][listType].list.AddRange(rankingList);
		}
		// The list is marked complete even when the result is not a success, so callers stop
		// waiting. Resetting the time to -1 then lets the next first-page request bypass the
		// 60-second throttle.
		m_dictRankingList[type][listType].isUpdateComplete = true;
		if (resultType != RankingListResultType.Successed)
		{
			m_dictLastRankingRequestTime[type][listType] = -1f;
		}
	}

	public bool IsRankingListUpdateComplete(RankingType type, RankingListType listType)
	{
		return m_dictRankingList[type][listType].isUpdateComplete;
	}

	/// <summary>
	/// Returns null while a request is still pending. The returned list is the cached object
	/// itself, not a copy.
	/// </summary>
	public List<CRankingUserData> GetRankingList(RankingType type, RankingListType listType)
	{
		if (!m_dictRankingList[type][listType].isUpdateComplete)
		{
			return null;
		}
		// Friend lists are sorted with cRankingScoreComparer and renumbered from 1 on every call,
		// which changes the Ranking field of the cached entries.
		if (listType == RankingListType.Friend)
		{
			m_dictRankingList[type][listType].list.Sort(new cRankingScoreComparer());
			for (int i = 0; i < m_dictRankingList[type][listType].list.Count; i++)
			{
				m_dictRankingList[type][listType].list[i].Ranking = i + 1;
			}
		}
		return m_dictRankingList[type][listType].list;
	}

	public string GetTierSpriteName(int tier)
	{
		if (tier == UnrankedTier)
		{
			return string.Empty;
		}
		return tiericon_sprites[tier - 1];
	}

	/// <summary>
	/// Gets the section from GetTierSection and indexes the four prime sprites by that enum value
	/// minus 1.
	/// </summary>
	public string GetTierPrimeSpriteName(int tier)
	{
		return tierprimeicon_sprites[(int)GetTierSection(tier) - 1];
	}

	/// <summary>
	/// Compares against each band's largest tier number from best to worst. For example, tier 3
	/// gives Master, tier 8 Pro, tier 12 SemiPro and tier 18 Amateur. Any value above 15 counts as
	/// Amateur.
	/// </summary>
	public RankingTierSection GetTierSection(int tier)
	{
		if (tier == UnrankedTier)
		{
			return RankingTierSection.Unranked;
		}
		if (tier <= MasterMinTier)
		{
			return RankingTierSection.Master;
		}
		if (tier <= ProMinTier)
		{
			return RankingTierSection.Pro;
		}
		if (tier <= SemiProMinTier)
		{
			return RankingTierSection.SemiPro;
		}
		return RankingTierSection.Amateur;
	}

	/// <summary>
	/// Progress is the share of tier steps already climbed plus the fraction reached within the
	/// current tier. With 20 tiers there are 19 steps. Tier 10, with bounds 1000 to 2000 and
	/// totalWinning 1500, gives 10/19 + 0.5/19, about 0.553. The result is capped at 1.
	/// </summary>
	public float CalcTotalRankProgress(RankingTierInfo assignedTier, long totalWinning)
	{
		RankingTierSection tierSection = GetTierSection(assignedTier.tier);
		if (tierSection == RankingTierSection.Unranked)
		{
			return 0f;
		}
		if (assignedTier.tier == TopTier)
		{
			return 1f;
		}
		int stepCount = m_listTierInfo.Count - 1;
		float progress = (float)(stepCount - (assignedTier.tier - 1)) / (float)stepCount;
		float tierProgress = (float)(totalWinning - assignedTier.conditionValueMin) / (float)(assignedTier.conditionValueMax - assignedTier.conditionValueMin);
		progress += tierProgress * (1f / (float)stepCount);
		return Mathf.Min(progress, 1f);
	}

	public RankingSeasonInfo CurrentSeasonInfo(RankingType type)
	{
		return m_dictCurrentSeasonInfo[type];
	}

	public DateTime CurrentSeasonEndTime(RankingType type)
	{
		return m_dictCurrentSeasonEndTime[type];
	}

	/// <summary>
	/// Single starts from the default window (start 0, or 1 when no season is stored, with 3
	/// entries). It then scans the current freeset's group, where min 1 sets the start and resets
	/// the count to 1 and each later entry adds 1. For example, a group at indices 5 to 8 with mins
	/// 0, 1, 2 and 3 yields indices 6 to 8. The scan stops at the first entry outside the group.
	/// Multi always takes the first 3.
	/// </summary>
	public RankingRewardInfo[] TopRewardInfos(RankingType type)
	{
		int start = 0;
		int count = 3;
		if (type == RankingType.Single)
		{
			if (CurrentSeasonInfo(RankingType.Single) == null)
			{
				start = 1;
			}
			else
			{
				int rewardFreeSet = CurrentSeasonInfo(RankingType.Single).RewardFreeSet;
				bool isFound = false;
				for (int i = 0; i < m_dictRankRewardInfoList[type].Count; i++)
				{
					if (m_dictRankRewardInfoList[type][i].freeset == rewardFreeSet)
					{
						if (m_dictRankRewardInfoList[type][i].conditionValueMin == 1)
						{
							isFound = true;
							start = i;
							count = 1;
						}
						else
						{
							count++;
						}
					}
					else if (isFound)
					{
						break;
					}
				}
			}
		}
		else if (type == RankingType.Multi)
		{
			start = 0;
			count = 3;
		}
		List<RankingRewardInfo> list = new List<RankingRewardInfo>();
		for (int j = 0; j < count; j++)
		{
			list.Add(m_dictRankRewardInfoList[type][j + start]);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Returns the current freeset's entry whose minimum condition is 0. It returns null when no
	/// season is stored or no such entry exists.
	/// </summary>
	public RankingRewardInfo SingleRankPlayRewardInfo()
	{
		if (CurrentSeasonInfo(RankingType.Single) == null)
		{
			return null;
		}
		int rewardFreeSet = CurrentSeasonInfo(RankingType.Single).RewardFreeSet;
		for (int i = 0; i < m_dictRankRewardInfoList[RankingType.Single].Count; i++)
		{
			RankingRewardInfo rankingRewardInfo = m_dictRankRewardInfoList[RankingType.Single][i];
			if (rankingRewardInfo.freeset == rewardFreeSet)
			{
				if (rankingRewardInfo.conditionValueMin == 0)
				{
					return rankingRewardInfo;
				}
				continue;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when no Single season info has been received.
	/// </summary>
	public int CurrentSingleRankRewardFreeSet()
	{
		RankingSeasonInfo rankingSeasonInfo = CurrentSeasonInfo(RankingType.Single);
		if (rankingSeasonInfo == null)
		{
			return -1;
		}
		return rankingSeasonInfo.RewardFreeSet;
	}

	/// <summary>
	/// A null info, or any stage type other than Stage1 and Stage2, gives 0.
	/// </summary>
	public long GetSingleStageScore(CRankingInfo info, RankingStageType type)
	{
		long result = 0L;
		if (info == null)
		{
			return 0L;
		}
		switch (type)
		{
		case RankingStageType.Stage1:
			result = info.Score_Stage1;
			break;
		case RankingStageType.Stage2:
			result = info.Score_Stage2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Counts as unranked when no record exists or its state is anything other than Started.
	/// </summary>
	public bool Unranked(RankingType type)
	{
		if (m_dictMyInfo[type] != null)
		{
			return m_dictMyInfo[type].State != RankingState.Started;
		}
		return true;
	}

	public bool IsTopTier(RankingType type)
	{
		if (m_dictMyInfo[type] != null)
		{
			return m_dictMyInfo[type].Tier == TopTier;
		}
		return false;
	}

	public CRankingInfo MyInfo(RankingType type)
	{
		return m_dictMyInfo[type];
	}

	public CRankingInfo MyPrevInfo(RankingType type)
	{
		return m_dictMyPrevInfo[type];
	}

	public CRankingUserHistory MyHistoryInfo(RankingType type)
	{
		return m_dictMyHistoryInfo[type];
	}

	/// <summary>
	/// Tier 0 or an unranked state returns the placeholder. Otherwise the result is the loaded
	/// entry at tier minus 1.
	/// </summary>
	public RankingTierInfo MyCurrentTierInfo(RankingType type)
	{
		if (Unranked(type))
		{
			return m_unrankedInfo;
		}
		if (m_dictMyInfo[type].Tier == UnrankedTier)
		{
			return m_unrankedInfo;
		}
		return m_listTierInfo[m_dictMyInfo[type].Tier - 1];
	}

	/// <summary>
	/// Index tier minus 2 is the tier numbered one lower, which is one rank better. For example,
	/// tier 7 gives index 5, which is tier 6. At the top tier the last list entry is returned.
	/// </summary>
	public RankingTierInfo MyNextTierInfo(RankingType type)
	{
		if (IsTopTier(type))
		{
			return m_listTierInfo[m_listTierInfo.Count - 1];
		}
		if (m_dictMyInfo[type] == null || m_dictMyInfo[type].Tier == UnrankedTier)
		{
			return m_unrankedInfo;
		}
		return m_listTierInfo[m_dictMyInfo[type].Tier - 2];
	}

	/// <summary>
	/// Orders Multi rewards by minimum condition only.
	/// </summary>
	private int CompareSingleRewardCondition(RankingRewardInfo a, RankingRewardInfo b)
	{
		return a.conditionValueMin.CompareTo(b.conditionValueMin);
	}

	/// <summary>
	/// Orders by freeset first and then by minimum condition, so each freeset forms one ascending
	/// block.
	/// </summary>
	private int CompareSingleRewardFreesetNCondition(RankingRewardInfo a, RankingRewardInfo b)
	{
		int result = a.freeset.CompareTo(b.freeset);
		if (result == 0)
		{
			return a.conditionValueMin.CompareTo(b.conditionValueMin);
		}
		return result;
	}
}
