/*
 * Reads the encrypted achievement table from the resource cache, decrypts it, and parses each Node
 * element into an AchievementInfo that is kept both in a list and in an id-keyed dictionary. Both
 * collections start empty, so GetAchievementInfo, GetAchievement and AchievementCount return
 * nothing until Load has run. AchievementManager scans this table through GetAchievement whenever
 * progress changes and looks rows up through GetAchievementInfo to build the latest-clear lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The achievement table (_RefAchievement), in Sort order. Title and Description are design-data
/// localization keys, read in the current language at load; {0} in a description is the target.
/// </summary>
public class AchievementInfoManager
{
	/// <summary>
	/// Name passed to ResourceManager's cache lookup on every Load.
	/// </summary>
	private const string achievementinfo_filename = "_RefAchievement.xts";

	/// <summary>
	/// The list is put in Sort order at the end of Load; the dictionary serves id lookups. Both
	/// hold the same AchievementInfo instances.
	/// </summary>
	private List<AchievementInfo>				m_listAchievementInfo	= new List<AchievementInfo>();
	private Dictionary<int, AchievementInfo>	m_dictAchievementInfo	= new Dictionary<int, AchievementInfo>();

	private static AchievementInfoManager s_instance = null;
	public static AchievementInfoManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AchievementInfoManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// Called again after a language change, so it starts from empty. A repeated ID throws.
	/// </summary>
	public void Load()
	{
		m_listAchievementInfo.Clear();
		m_dictAchievementInfo.Clear();

		// The cached bytes are decrypted first and then turned into text for the XML reader.
		byte[] cache = ResourceManager.Instance.GetCacheData(achievementinfo_filename);
		var databuff = GalnevexCommon.Galnevex_Xts.Decrypt(cache);
		TinyXmlReader reader = new TinyXmlReader(Utility.ToString(databuff));
		while (reader.Read())
		{
			// Only an opening Node tag starts a row. Each row starts from defaults, so a missing
			// child tag leaves, for example, Condition and RewardType as Invalid, and
			// canRecvReward is then false.
			if (reader.tagName == "Node" && reader.isOpeningTag)
			{
				int id = 0;
				int sort = 0;
				string title = string.Empty;
				string description = string.Empty;
				string iconUrl = string.Empty;
				AchievementInfo.Condition condition = AchievementInfo.Condition.Invalid;
				int targetCount = 0;
				bool isProgress = false;
				CommonDefine.RewardCostType rewardType = CommonDefine.RewardCostType.Invalid;
				int rewardAmount = 0;
				int rewardItemId = 0;
				string rewardIcon = string.Empty;
				while (reader.Read("Node"))
				{
					// Closing tags of the child elements are skipped. Tag names not listed in the
					// switch are ignored.
					if (!reader.isOpeningTag)
					{
						continue;
					}

					switch (reader.tagName)
					{
					// Convert.ToInt32 throws on content that is not a number, which stops the
					// whole Load.
					case "ID":				id = Convert.ToInt32(reader.content);									break;
					case "Sort":			sort = Convert.ToInt32(reader.content);									break;
					case "Title":			title = DesignDataLocalization.Instance.Get(reader.content);			break;
					case "Description":		description = DesignDataLocalization.Instance.Get(reader.content);		break;
					case "IconUrl":			iconUrl = reader.content;												break;
					case "Condition":		condition = (AchievementInfo.Condition)Convert.ToInt32(reader.content);	break;
					case "TargetCount":		targetCount = Convert.ToInt32(reader.content);							break;
					// Only the value 1 marks a progress type; 0 or any other number gives false.
					case "IsProgress":		isProgress = Convert.ToInt32(reader.content) == 1;						break;
					case "RewardType":		rewardType = (CommonDefine.RewardCostType)Convert.ToInt32(reader.content);	break;
					case "RewardAmount":	rewardAmount = Convert.ToInt32(reader.content);							break;
					case "RewardItemID":	rewardItemId = Convert.ToInt32(reader.content);							break;
					case "RewardIcon":		rewardIcon = reader.content;											break;
					}
				}

				// The description is formatted after the loop, so the order of the Description and
				// TargetCount tags does not matter. For example, a localized text "Strike {0}
				// times" with a target of 10 becomes "Strike 10 times".
				AchievementInfo info = new AchievementInfo(id, sort, title, string.Format(description, targetCount), iconUrl, condition, targetCount, isProgress,
				                                           rewardType, rewardAmount, rewardItemId, rewardIcon);
				// The dictionary add comes first, so a repeated id throws before reaching the
				// list, while the rows read before it stay loaded.
				m_dictAchievementInfo.Add(id, info);
				m_listAchievementInfo.Add(info);
			}
		}

		// List.Sort is not stable, so rows with equal sort values may come out in any order.
		m_listAchievementInfo.Sort((a, b) => a.sort.CompareTo(b.sort));
	}

	public AchievementInfo GetAchievementInfo(int id)
	{
		AchievementInfo info;
		// An unknown id returns null, which GetLatestInfo in AchievementManager skips.
		return m_dictAchievementInfo.TryGetValue(id, out info) ? info : null;
	}

	public AchievementInfo[] GetAchievement()
	{
		// Returns a new array on each call, so callers can iterate it while other state changes.
		return m_listAchievementInfo.ToArray();
	}

	public int AchievementCount
	{
		// This is 0 before Load.
		get { return m_listAchievementInfo.Count; }
	}
}
