/*
 * Chooses which special-offer popups to show and shows them one at a time. Load decodes an
 * encrypted XML table into HotDealInfo rows grouped by show location, then restores today's
 * per-deal show counts from PlayerPrefs. Play passes a location's rows through display, recheck,
 * daily-cap, purchasability and stat-range checks, then queues the matches tied for the highest
 * order. Update drains that queue whenever the popup panel is closed, and each popup shown raises
 * the deal's daily count and saves it. Load must run before Play, since Play finds no rows for a
 * location until Load has created its list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HotDealManager : MonoBehaviour
{
	public PanelPopupSpecialOfferPackage panelPopupSpecialOfferPackage;

	/// <summary>
	/// Load creates exactly the MainMenu, Result and StageSelect lists, and AddHotDealInfo indexes
	/// this directly, so every row's location must be one of those three.
	/// </summary>
	private Dictionary<CommonDefine.HotDealShowLocation, List<HotDealInfo>> m_dictHotDealInfo = new Dictionary<CommonDefine.HotDealShowLocation, List<HotDealInfo>>();
	private List<HotDealInfo> m_listHotDealInfo = new List<HotDealInfo>();
	
	/// <summary>
	/// Deal id to the number of times its popup was shown on day m_lastSaveDayCount; cleared
	/// whenever Utility.DayCount() differs from that day.
	/// </summary>
	private Dictionary<int, int> m_dictHotDealDayShowCount = new Dictionary<int, int>();
	private int m_lastSaveDayCount;

	public static HotDealManager Instance { get { return s_instance; } }

	private const string hotdealinfo_filename = "_RefHotDeal.xts";

	private const string playerpref_hdsavedaycount = "hdsavedaycount";
	private const string playerprefs_dayshowcount = "dayshowcount";
	private const string json_key = "key";
	private const string json_value = "value";

	private int m_curSelectStage;

	/// <summary>
	/// Pending popups filled by Play and drained by Update while the panel is closed; Play never
	/// clears it, so repeated calls add to what is already waiting.
	/// </summary>
	private Queue<HotDealInfo> m_qShowHotDealInfo = new Queue<HotDealInfo>();
	
	/// <summary>
	/// Deal id to the condition ranges it had when it last matched in Play; held only in memory and
	/// read by IsCheckValue to stop a deal that is not rechecked from matching again.
	/// </summary>
	private Dictionary<int, LastCheckValue> m_dictLastCheckValue = new Dictionary<int, LastCheckValue>();

	private static HotDealManager s_instance = null;

	private class LastCheckValue
	{
		public int id;
		public long conditionValueMin1;
		public long conditionValueMax1;
		public long conditionValueMin2;
		public long conditionValueMax2;

		public LastCheckValue(int _id, long _conditionValueMin1, long _conditionValueMax1, long _conditionValueMin2, long _conditionValueMax2)
		{
			id = _id;
			conditionValueMin1 = _conditionValueMin1;
			conditionValueMax1 = _conditionValueMax1;
			conditionValueMin2 = _conditionValueMin2;
			conditionValueMax2 = _conditionValueMax2;
		}
	}

	void Awake()
	{
		// With several instances, the last one to wake is the one Instance returns.
		s_instance = this;
	}

	void Update()
	{
		// Checking the panel first makes a queued popup wait until the current one closes, so at
		// most one popup is started per frame.
		if(!panelPopupSpecialOfferPackage._activeSelf && m_qShowHotDealInfo.Count > 0)
			PlayNext();
	}

	public void Load()
	{
		m_dictHotDealInfo.Clear();
		m_listHotDealInfo.Clear();

		m_dictHotDealInfo.Add(CommonDefine.HotDealShowLocation.MainMenu, new List<HotDealInfo>());
		m_dictHotDealInfo.Add(CommonDefine.HotDealShowLocation.Result, new List<HotDealInfo>());
		m_dictHotDealInfo.Add(CommonDefine.HotDealShowLocation.StageSelect, new List<HotDealInfo>());
		
		byte[] resource_data = ResourceManager.Instance.GetCacheData(hotdealinfo_filename);
		byte[] xmldata = GalnevexCommon.Galnevex_Xts.Decrypt(resource_data);
		string strXml = Utility.ToString(xmldata);
		
		TinyXmlReader xmlReader = new TinyXmlReader(strXml);
		while(xmlReader.Read())
		{
			string rootTagName = "Node";
			if(xmlReader.tagName == rootTagName && xmlReader.isOpeningTag)
			{
				// Each Node starts from these defaults, so a missing tag leaves its field at zero,
				// false or Invalid; a Node must carry ShowLocation for AddHotDealInfo to find its
				// list.
				int id = 0;
				int productId = 0;
				CommonDefine.HotDealCondition cond1 = CommonDefine.HotDealCondition.Invalid;
				long condValueMin1 = 0;
				long condValueMax1 = 0;
				bool isRecheck1 = false;
				CommonDefine.HotDealCondition cond2 = CommonDefine.HotDealCondition.Invalid;
				long condValueMin2 = 0;
				long condValueMax2 = 0;
				bool isRecheck2 = false;
				bool isAndOr = false;
				int order = 0;
				CommonDefine.HotDealShowLocation showLocation = CommonDefine.HotDealShowLocation.Invalid;
				int dayShowCount = 0;
				bool isDisplay = false;
				while(xmlReader.Read(rootTagName))
				{
					string tagName = "ID";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						id = System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "productId";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						productId = System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "Condition1";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						cond1 = (CommonDefine.HotDealCondition)System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "ConditionValueMin1";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						condValueMin1 = System.Convert.ToInt64(xmlReader.content);
					}

					tagName = "ConditionValueMax1";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						condValueMax1 = System.Convert.ToInt64(xmlReader.content);
					}

					tagName = "IsRecheck1";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						// Flag tags count as true only for the value 1; any other number gives
						// false.
						isRecheck1 = System.Convert.ToInt32(xmlReader.content) == 1;
					}

					tagName = "Condition2";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						cond2 = (CommonDefine.HotDealCondition)System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "ConditionValueMin2";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						condValueMin2 = System.Convert.ToInt64(xmlReader.content);
					}

					tagName = "ConditionValueMax2";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						condValueMax2 = System.Convert.ToInt64(xmlReader.content);
					}

					tagName = "IsRecheck2";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						isRecheck2 = System.Convert.ToInt32(xmlReader.content) == 1;
					}

					tagName = "AndOr";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						// 1 means either condition is enough, any other value means both are
						// needed, as applied in IsAllConditionCheck.
						isAndOr = (System.Convert.ToInt32(xmlReader.content) == 1);
					}

					tagName = "Order";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						order = System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "ShowLocation";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						showLocation = (CommonDefine.HotDealShowLocation)System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "DayShowCount";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						dayShowCount = System.Convert.ToInt32(xmlReader.content);
					}

					tagName = "IsDisplay";
					if(xmlReader.tagName == tagName && xmlReader.isOpeningTag)
					{
						isDisplay = (System.Convert.ToInt32(xmlReader.content) == 1);
					}
				}

				AddHotDealInfo(new HotDealInfo(id, productId, cond1, condValueMin1, condValueMax1, isRecheck1, cond2, condValueMin2, condValueMax2, isRecheck2, isAndOr, order
					, showLocation, dayShowCount, isDisplay));
			}
		}

		// Counts are restored after the table, so the daily caps apply from the first Play.
		LoadDayShowCount();
	}

	public int Play(CommonDefine.HotDealShowLocation location)
	{
		List<HotDealInfo> locationInfos;
		if(!m_dictHotDealInfo.TryGetValue(location, out locationInfos))
			return 0;
		
		List<HotDealInfo> matchedInfos = new List<HotDealInfo>();
		foreach(HotDealInfo info in locationInfos)
		{
			if(IsAllConditionCheck(info))
			{
				matchedInfos.Add(info);
				// Runs for every match, including ones the order rule below then leaves out, so
				// those are also barred from later Play calls unless rechecked.
				AddLastCheck(info);
			}
		}

		matchedInfos.Sort(new System.Comparison<HotDealInfo>(SortInfoOrder));

		// After the descending sort, only the leading run of equal orders is queued: orders 5, 5,
		// 2 queue the two 5s and stop at 2. The start value of -1 lets any first order of -1 or
		// higher through.
		int queueCount = 0;
		int order = -1;
		foreach(HotDealInfo info in matchedInfos)
		{
			if(info.order < order)
				break;

			m_qShowHotDealInfo.Enqueue(info);
			order = info.order;
			queueCount++;
		}

		return queueCount;
	}

	public int PlayMainmenu()
	{
		return Play(CommonDefine.HotDealShowLocation.MainMenu);
	}

	public int PlayStageSelect(int stageId)
	{
		// Stored before Play so the StageSelect condition compares against this stage.
		m_curSelectStage = stageId;
		return Play(CommonDefine.HotDealShowLocation.StageSelect);
	}

	void Save()
	{
		int curDay = Utility.DayCount();
		// On a new day the old counts are dropped first, so yesterday's counts are never written
		// under today's day number.
		if(m_lastSaveDayCount != curDay)
		{
			m_dictHotDealDayShowCount.Clear();
			m_lastSaveDayCount = curDay;
		}
		
		// Counts are written as a JSON array of objects with key and value entries, the form
		// LoadDayShowCount reads back.
		List<object> json = new List<object>();
		
		foreach(KeyValuePair<int, int> kVp in m_dictHotDealDayShowCount)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add(json_key, kVp.Key);
			dict.Add(json_value, kVp.Value);
			json.Add(dict);
		}
		
		PlayerPrefs.SetInt(playerpref_hdsavedaycount, m_lastSaveDayCount);
		PlayerPrefs.SetString(playerprefs_dayshowcount, MiniJSON.Json.Serialize(json));
	}

	void LoadDayShowCount()
	{
		m_dictHotDealDayShowCount.Clear();
		
		// GetInt returns 0 when the key was never saved.
		m_lastSaveDayCount = PlayerPrefs.GetInt(playerpref_hdsavedaycount);
		int curDay = Utility.DayCount();

		// Counts from an earlier day are discarded and the stored string blanked, so caps start
		// over each day.
		if(m_lastSaveDayCount != curDay)
		{
			PlayerPrefs.SetString(playerprefs_dayshowcount, string.Empty);
			m_dictHotDealDayShowCount.Clear();

			return;
		}
		
		string json = PlayerPrefs.GetString(playerprefs_dayshowcount, string.Empty);
		if(string.IsNullOrEmpty(json))
			return;
		
		List<object> savedCounts = (List<object>)MiniJSON.Json.Deserialize(json);
		
		foreach(object o in savedCounts)
		{
			Dictionary<string,object> dict = (Dictionary<string, object>)o;
			int key = System.Convert.ToInt32(dict[json_key]);
			int value = System.Convert.ToInt32(dict[json_value]);
			
			m_dictHotDealDayShowCount.Add(key, value);
		}
	}

	void AddHotDealInfo(HotDealInfo info)
	{
		m_dictHotDealInfo[info.location].Add(info);
		m_listHotDealInfo.Add(info);
	}

	void PlayNext()
	{
		if(m_qShowHotDealInfo.Count == 0)
			return;

		if(panelPopupSpecialOfferPackage._activeSelf)
			return;

		// Removed from the queue before showing, so one Play call shows each queued deal once.
		HotDealInfo playInfo = m_qShowHotDealInfo.Dequeue();

		panelPopupSpecialOfferPackage.SetProductId(playInfo.productId);
		UIPopupPanelManager.PlayPopup(panelPopupSpecialOfferPackage);

		int curDay = Utility.DayCount();
		// Same rollover rule as Save, applied before counting so the first popup of a new day is
		// counted as 1.
		if(m_lastSaveDayCount != curDay)
		{
			m_dictHotDealDayShowCount.Clear();
			m_lastSaveDayCount = curDay;
		}

		if(m_dictHotDealDayShowCount.ContainsKey(playInfo.id))
			m_dictHotDealDayShowCount[playInfo.id]++;
		else
			m_dictHotDealDayShowCount.Add(playInfo.id, 1);

		Save();
	}

	bool IsAllConditionCheck(HotDealInfo info)
	{
		// Cheap local checks run first; the shop lookups and stat conditions run only if those
		// pass.
		if(!info.isDisplay)
			return false;

		if(!IsCheckValue(info))
			return false;

		if(!IsDayShowPossible(info))
			return false;

		if(!IsBuyPossible(info.productId))
			return false;

		bool isPossibleCond1 = IsConditionOk(info.condition1, info.conditionValueMin1, info.conditionValueMax1);
		bool isPossibleCond2 = IsConditionOk(info.condition2, info.conditionValueMin2, info.conditionValueMax2);

		// When condition2 is Invalid its result is always false, so condition1 alone decides: a
		// true condition1 returns here, and a false one reaches false under both Or and And.
		if(info.condition2 == CommonDefine.HotDealCondition.Invalid)
		{
			if(isPossibleCond1)
				return true;
		}
		
		if(info.isOrCheck /*Or*/)
		{
			if(isPossibleCond1 || isPossibleCond2)
				return true;
		}

		if(!info.isOrCheck /*And*/)
		{
			if(isPossibleCond1 && isPossibleCond2)
				return true;
		}

		return false;
	}

	bool IsConditionOk(CommonDefine.HotDealCondition condition, long conditionValueMin, long conditionValueMax)
	{
		bool result = false;
		// Invalid and any unlisted condition give false. NonBuyUser and BuyUser ignore the range
		// and read only IsADFree.
		switch(condition)
		{
		case CommonDefine.HotDealCondition.Invalid:
			{
				result = false;
			}
			break;
			
		case CommonDefine.HotDealCondition.PlayCount:
			{
				result = IsConditionValueOk(AccountManager.Instance.GamePlayCount, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;
			
		case CommonDefine.HotDealCondition.Level:
			{
				result = IsConditionValueOk(AccountManager.Instance.Level, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;
			
		case CommonDefine.HotDealCondition.PlayTime:
			{
				result = IsConditionValueOk((int)AccountStatisticsManager.Instance.PlayTime, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;
			
		case CommonDefine.HotDealCondition.LifeTime:
			{
				result = IsConditionValueOk((int)AccountManager.Instance.LifeTime.TotalSeconds, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;
			
		case CommonDefine.HotDealCondition.Allin:
			{
				result = IsConditionValueOk(AccountStatisticsManager.Instance.AllinCount, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;

		case CommonDefine.HotDealCondition.NonBuyUser:
			{
				result = !AccountManager.Instance.IsADFree;
			}
			break;
			
		case CommonDefine.HotDealCondition.BuyUser:
			{
				result = AccountManager.Instance.IsADFree;
			}
			break;
			
		case CommonDefine.HotDealCondition.StageSelect:
			{
				result = IsConditionValueOk(m_curSelectStage, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;

		case CommonDefine.HotDealCondition.LowChip:
			{
				result = IsConditionValueOk(AccountManager.Instance.Chip, GetConditionValue(condition, conditionValueMin), GetConditionValue(condition, conditionValueMax));
			}
			break;
		}

		return result;
	}

	bool IsConditionValueOk(long curValue, long goalValueMin, long goalValueMax)
	{
		// Both bounds are inclusive: with min 3 and max 10, values 3 and 10 pass and 11 fails.
		if(goalValueMin <= curValue && curValue <= goalValueMax)
			return true;

		return false;
	}

	void AddLastCheck(HotDealInfo info)
	{
		LastCheckValue lastCheckValue = new LastCheckValue(info.id, info.conditionValueMin1, info.conditionValueMax1, info.conditionValueMin2, info.conditionValueMax2);
		
		if(m_dictLastCheckValue.ContainsKey(info.id))
			m_dictLastCheckValue[info.id] = lastCheckValue;
		else
			m_dictLastCheckValue.Add(info.id, lastCheckValue);
	}

	bool IsCheckValue(HotDealInfo info)
	{
		LastCheckValue lastCheckValue;
		if(!m_dictLastCheckValue.TryGetValue(info.id, out lastCheckValue))
			return true;

		// A deal that matched before is blocked when either condition has recheck off and its
		// range still equals the recorded one. To match again in the same session, both rechecks
		// must be on or the un-rechecked range must differ, as after Load reads a changed table.
		if(!info.isRecheck1 && lastCheckValue.conditionValueMin1 == info.conditionValueMin1 && lastCheckValue.conditionValueMax1 == info.conditionValueMax1)
			return false;

		if(!info.isRecheck2 && lastCheckValue.conditionValueMin2 == info.conditionValueMin2 && lastCheckValue.conditionValueMax2 == info.conditionValueMax2)
			return false;

		return true;
	}

	bool IsDayShowPossible(HotDealInfo info)
	{
		int dayCount = 0;
		m_dictHotDealDayShowCount.TryGetValue(info.id, out dayCount);

		// With a cap of 2, counts 0 and 1 pass and 2 blocks.
		if(info.dayShowCount == 0)
			return true;

		if(info.dayShowCount > dayCount)
			return true;

		return false;
	}

	bool IsBuyPossible(int shopProductId)
	{
		//access shop contents shopinfo to productid. 
		CashShopInfo cashInfo = ShopInfoManager.Instance.GetCashShopInfo(shopProductId);
		// The offer qualifies only when the product exists, is inside its sale period and is not
		// sold out.
		if(cashInfo == null)
			return false;

		if(!ShopInfoManager.Instance.IsInProductRemainTime(cashInfo.id))
			return false;
				
		if(ShopManager.Instance.IsSoldOut(cashInfo.id))
			return false;
		
		return true;
	}

	long GetConditionValue(CommonDefine.HotDealCondition condition, long value)
	{
		switch(condition)
		{
		case CommonDefine.HotDealCondition.LifeTime:
			{
				// LifeTime ranges are in days and are compared with LifeTime.TotalSeconds, so 1
				// becomes 86400.
				value = value * 24 * 60 * 60;
			}
			break;
			
		case CommonDefine.HotDealCondition.PlayTime:
			{
				// PlayTime ranges are multiplied by 3600 before comparison, so 2 becomes 7200.
				value = value * 60 * 60;
			}
			break;
		}

		return value;
	}

	private int SortInfoOrder(HotDealInfo a, HotDealInfo b)
	{
		// Negated so the list runs from highest order to lowest.
		return a.order.CompareTo(b.order) * -1;
	}
}
