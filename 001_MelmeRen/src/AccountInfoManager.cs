/*
 * Loads two encrypted tables, level info and chip-based grade info, from cached resource data into
 * dictionaries and answers lookups about player levels and grades. Load must run first; until then
 * the table lookups return their fallback values and the default profile textures are null. Level
 * rows are keyed by level number, while most grade queries scan the grade table's values one by
 * one. GetGradeGauge01 combines GetUserGrade and GetGradeMinChip to place a chip count on a 0 to 1
 * bar across a range of grades, and the static flag helpers load country textures from Resources.
 */
using UnityEngine;
using System;
using System.Runtime;
using PNet;
using System.Collections.Generic;
using guid = System.UInt32;
using System.Security.Cryptography;
using com.facebook.CustomGame.unity;
using IF2;

public class AccountInfoManager
{
	private const string defaultProfilePath = "Common/ProfileBlank";
	private const string defaultFacebookProfilePath = "Common/DefaultFacebook";
	private const string levelinfo_filename = "_RefActorLevelInfo.xts";
	private const string gradeinfo_filename = "_RefActorGrade.xts";
	/// <summary>
	/// GetGradeSpriteName indexes this array by the grade's integer value, so the order must follow
	/// the enum. For example, a grade whose value is 2 maps to GradeGold.
	/// </summary>
	public static string[] gradeicon_sprites = { "GradeBronze", "GradeSilver", "GradeGold", "GradePlatinum", "GradeGrandPlatinum", "GradeDiamond", "GradeRoyalDiamond" };

	private Texture2D m_texDefaultProfile = null;
	private Texture2D m_texDefaultFacebookProfile = null;

	/// <summary>
	/// Keyed by each node's Level tag, not its ID tag.
	/// </summary>
	Dictionary<int, LevelInfo> m_dictLevelInfo = new Dictionary<int, LevelInfo>();
	Dictionary<CommonDefine.UserGrade, GradeInfo> m_dictGradeInfo = new Dictionary<CommonDefine.UserGrade, GradeInfo>();

	private static AccountInfoManager s_instance = null;
	public static AccountInfoManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AccountInfoManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// If a resource exists but is not a Texture2D, the cast throws InvalidCastException.
	/// </summary>
	public void Load()
	{
		LoadLevelInfo();
		LoadGrade();
		m_texDefaultProfile = (Texture2D)Resources.Load(defaultProfilePath);
		m_texDefaultFacebookProfile = (Texture2D)Resources.Load(defaultFacebookProfilePath);
	}
	public Texture2D DefaultProfileTexture { get { return m_texDefaultProfile; } }
	public Texture2D DefaultFacebookProfileTexture { get { return m_texDefaultFacebookProfile; } }

	void LoadLevelInfo()
	{
		// Clearing first lets Load run again without the Add below throwing on levels that are
		// already present.
		m_dictLevelInfo.Clear();
		byte[] cache = ResourceManager.Instance.GetCacheData(AccountInfoManager.levelinfo_filename);
		var databuff = GalnevexCommon.Galnevex_Xts.Decrypt(cache);
		TinyXmlReader reader = new TinyXmlReader(Utility.ToString(databuff));
		while (reader.Read())
		{
			if (reader.tagName == "Node" && reader.isOpeningTag)
			{
				int id = 0;
				int level = 0;
				int maxExp = 0;
				int chip = 0;
				int gold = 0;
				int ticket = 0;
				// Bonus_Check falls back to 1 when the tag is missing, while every other field
				// falls back to 0.
				int r_bonus = 1;
				// Each recognized tag overwrites its variable, so a repeated tag keeps its last
				// value. Non-numeric content makes Convert.ToInt32 throw FormatException.
				while (reader.Read("Node"))
				{
					if (reader.tagName == "ID" && reader.isOpeningTag)
					{
						id = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Level" && reader.isOpeningTag)
					{
						level = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "CurLevelMaxExp" && reader.isOpeningTag)
					{
						maxExp = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Reward_Chip" && reader.isOpeningTag)
					{
						chip = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Reward_Gold" && reader.isOpeningTag)
					{
						gold = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Reward_Ticket" && reader.isOpeningTag)
					{
						ticket = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Bonus_Check" && reader.isOpeningTag)
					{
						r_bonus = Convert.ToInt32(reader.content);
					}
				}

				// Two nodes with the same Level make Add throw ArgumentException. A node with no
				// Level tag is stored under level 0.
				m_dictLevelInfo.Add(level, new LevelInfo(id, level, maxExp, chip, gold, ticket, r_bonus));
			}
		}
	}

	void LoadGrade()
	{
		m_dictGradeInfo.Clear();
		byte[] cache = ResourceManager.Instance.GetCacheData(AccountInfoManager.gradeinfo_filename);
		var databuff = GalnevexCommon.Galnevex_Xts.Decrypt(cache);
		TinyXmlReader reader = new TinyXmlReader(Utility.ToString(databuff));
		while (reader.Read())
		{
			if (reader.tagName == "Node" && reader.isOpeningTag)
			{
				int id = 0;
				string name = string.Empty;
				CommonDefine.UserGrade grade = CommonDefine.UserGrade.Invalid;
				long minChip = 0;
				long maxChip = 0;
				int recommendstage = 0;
				while (reader.Read("Node"))
				{
					if (reader.tagName == "ID" && reader.isOpeningTag)
					{
						id = Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "Name" && reader.isOpeningTag)
					{
						name = Convert.ToString(reader.content);
						// The name is localized when the table loads, so it keeps the language
						// that was active when Load ran.
						name = DesignDataLocalization.Instance.Get(name);
					}

					if (reader.tagName == "Type" && reader.isOpeningTag)
					{
						grade = (CommonDefine.UserGrade)Convert.ToInt32(reader.content);
					}

					if (reader.tagName == "MinChipAmount" && reader.isOpeningTag)
					{
						minChip = Convert.ToInt64(reader.content);
					}

					if (reader.tagName == "MaxChipAmount" && reader.isOpeningTag)
					{
						maxChip = Convert.ToInt64(reader.content);
					}

					if (reader.tagName == "Recommandstage" && reader.isOpeningTag)
					{
						recommendstage = Convert.ToInt32(reader.content);
					}
				}

				// Nodes with no Type tag stay Invalid and are dropped. A repeated Type makes Add
				// throw.
				if (grade != CommonDefine.UserGrade.Invalid)
				{
					m_dictGradeInfo.Add(grade, new GradeInfo(id, name, grade, minChip, maxChip, recommendstage));
				}
			}
		}
	}

	/// <summary>
	/// Returns the first grade whose inclusive range contains chip. With ranges 0–999 and
	/// 1000–4999, a chip count of 1000 matches the second. A value outside every range, or an empty
	/// table, yields RoyalDiamond.
	/// </summary>
	public CommonDefine.UserGrade GetUserGrade(long chip)
	{
		foreach (GradeInfo grade in m_dictGradeInfo.Values)
		{
			if (grade.minChip <= chip && chip <= grade.maxChip)
			{
				return grade.grade;
			}
		}

		return CommonDefine.UserGrade.RoyalDiamond;
	}

	public string GetGradeName(CommonDefine.UserGrade grade)
	{
		foreach (GradeInfo g in m_dictGradeInfo.Values)
		{
			if (g.grade == grade)
			{
				return g.name;
			}
		}

		return string.Empty;
	}
	public string GetGradeSpriteName(CommonDefine.UserGrade grade)
	{
		return AccountInfoManager.gradeicon_sprites[(int)grade];
	}

	public int GetGradeRecommandStage(CommonDefine.UserGrade grade)
	{
		foreach (GradeInfo g in m_dictGradeInfo.Values)
		{
			if (g.grade == grade)
			{
				return g.recommendstage;
			}
		}

		// Returns -1 when the grade is not in the table.
		return -1;
	}
	public long GetGradeMinChip(CommonDefine.UserGrade grade)
	{
		foreach (GradeInfo g in m_dictGradeInfo.Values)
		{
			if (g.grade == grade)
			{
				return g.minChip;
			}
		}

		return 0;
	}
	public long GetGradeMaxChip(CommonDefine.UserGrade grade)
	{
		foreach (GradeInfo g in m_dictGradeInfo.Values)
		{
			if (g.grade == grade)
			{
				return g.maxChip;
			}
		}

		return 0;
	}

	public int GetLevelMaxExp(int level)
	{
		LevelInfo info;
		if (m_dictLevelInfo.TryGetValue(level, out info))
		{
			return info.maxExp;
		}

		// An unknown level reports a max exp of 1 rather than 0.
		return 1;
	}

	public int GetLevelRewardBonus(int level)
	{
		LevelInfo info;
		if (m_dictLevelInfo.TryGetValue(level, out info))
		{
			return info.bonusReward;
		}

		return 1;
	}

    /// <summary>
    /// Scans upward from level + 1 and stops at the first level missing from the table. An int
    /// bonus above 1.999f means 2 or more. With levels 5, 6 and 7 holding bonuses 1, 1 and 2, level
    /// 4 returns 7. It returns 0 if a gap comes first.
    /// </summary>
    public int GetNextBonusRewardLevel(int level)
    {
        int lv = level + 1;

        while (true)
        {
            LevelInfo info;
            if (m_dictLevelInfo.TryGetValue(lv, out info) == false)
                break;
            if(info.bonusReward > 1.999f)
                return lv;

            lv++;
        }
        return 0;
    }

	/// <summary>
	/// The cash value comes from the Reward_Gold column. All three outputs are zero for an unknown
	/// level.
	/// </summary>
	public void GetLevelUpReward(int level, out int chip, out int cash, out int ticket)
	{
		LevelInfo info;
		if (m_dictLevelInfo.TryGetValue(level, out info))
		{
			chip = info.levelUpChip;
			cash = info.levelUpCash;
			ticket = info.levelUpTicket;
			return;
		}

		chip = 0;
		cash = 0;
		ticket = 0;
	}

	/// <summary>
	/// The range is split into equal segments, one per grade, and chip fills the current segment in
	/// proportion to its span. With minGrade at value 0 and maxGrade at value 4, the length is 4.
	/// For grade 1 with a minimum of 1000 and a next minimum of 5000, a chip count of 3000 gives
	/// 0.25 × 0.5 + 0.25 = 0.375.
	/// </summary>
	public float GetGradeGauge01(long chip, CommonDefine.UserGrade minGrade, CommonDefine.UserGrade maxGrade)
	{
		CommonDefine.UserGrade myGrade = GetUserGrade(chip);
		// The next grade is capped at RoyalDiamond so the cast stays inside the enum.
		CommonDefine.UserGrade nextGrade = (CommonDefine.UserGrade)Mathf.Min((int)myGrade + 1, (int)CommonDefine.UserGrade.RoyalDiamond);

		if ((int)myGrade >= (int)maxGrade)
			return 1.0f;

		if ((int)myGrade < (int)minGrade)
			return 0.0f;

		int length = (int)maxGrade - (int)minGrade;
		// Each entry is the start of one grade's segment: 0, 0.25, 0.5 and 0.75 for a length of 4.
		List<float> percents = new List<float>();
		for (int i = 0; i < length; ++i)
		{
			percents.Add((float)i / (float)length);
		}

		int currIndex = (int)myGrade - (int)minGrade;
		float percent = percents[currIndex];
		long currGradeMin = GetGradeMinChip(myGrade);
		long nextGradeMin = GetGradeMinChip(nextGrade);

		float currspanpercent = (float)(chip - currGradeMin) / (float)(nextGradeMin - currGradeMin);
		return 1.0f / (float)length * currspanpercent + percent;
	}

	/// <summary>
	/// One row of the level table. levelUpCash is filled from Reward_Gold.
	/// </summary>
	class LevelInfo
	{
		public LevelInfo(int _id, int _level, int _maxExp, int _levelUpChip, int _levelUpCash, int _levelUpTicket, int _bonusReward)
		{
			id = _id;
			level = _level;
			maxExp = _maxExp;
			levelUpChip = _levelUpChip;
			levelUpCash = _levelUpCash;
			levelUpTicket = _levelUpTicket;
			bonusReward = _bonusReward;
		}
		public int id;
		public int level;
		public int maxExp;
		public int levelUpChip;
		public int levelUpCash;
		public int levelUpTicket;
		public int bonusReward;
	}

	/// <summary>
	/// One row of the grade table. minChip and maxChip form an inclusive range.
	/// </summary>
	class GradeInfo
	{
		public GradeInfo(int _id, string _name, CommonDefine.UserGrade _grade, long _minChip, long _maxChip, int _recommendstage)
		{
			id = _id;
			name = _name;
			grade = _grade;
			minChip = _minChip;
			maxChip = _maxChip;
			recommendstage = _recommendstage;
		}
		public int id;
		public string name;
		public CommonDefine.UserGrade grade;
		public long minChip;
		public long maxChip;
		public int recommendstage;
	}

	/// <summary>
	/// Lowercases the country path so that mixed-case codes resolve to the same resource under
	/// Flag/.
	/// </summary>
	static string FlagPath(string countryPath)
	{
		return "Flag/" + countryPath.ToLower();
	}

	/// <summary>
	/// Falls back to the "none" flag when the country has no texture. The result can still be null
	/// if that fallback is absent too.
	/// </summary>
	public static Texture LoadFlagTexture(string countryPath)
	{
		Texture2D texture = (Texture2D)Resources.Load(FlagPath(countryPath));
		if (texture == null)
			texture = (Texture2D)Resources.Load(FlagPath("none"));
		return texture;
	}
}
