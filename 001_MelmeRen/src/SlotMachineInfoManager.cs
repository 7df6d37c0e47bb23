/*
 * Loads two encrypted slot machine tables from the resource cache and answers lookups against
 * them. LoadIcon fills icon rows keyed by ID, each holding three icon numbers, a ticket type and a
 * base prize. LoadBonus fills one row per ticket type, holding a ticket count and the multiples
 * whose win ratio is positive. Both loaders keep running maxima, global and per ticket type, which
 * the prize and bonus getters combine into best payouts. Callers find a bonus row by ticket count
 * to turn a paid multiple into a grade and then a result type. Until Load runs, the lookups return
 * their fallbacks of 0, Invalid or a single multiple of 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using GalnevexCommon;

public class SlotMachineInfoManager
{
    public static string[] spriteName = new string[6] { "Icon777", "Icon7", "IconBar3", "IconBar2", "IconBar1", "IconCherry" };

    const string slotinfo_filename = "_RefSlotMachine_Probability.xts";
    const string slotbonusinfo_filename = "_RefSlotMachine_ExtraMultiple.xts";
    /// <summary>
    /// Number of MultipleN/WinRatioN column pairs LoadBonus looks for, with N from 1 to 10; columns
    /// numbered above 10 are ignored.
    /// </summary>
    const int MAX_BONUS_COUNT = 10;

    /// <summary>
    /// One bonus row per ticket type; LoadBonus uses Dictionary.Add, so two rows with the same
    /// TicketType make Load throw.
    /// </summary>
    private Dictionary<CommonDefine.SlotMachineTicketType, BonusInfo> m_dictBonusList = new Dictionary<CommonDefine.SlotMachineTicketType, BonusInfo>();
    /// <summary>
    /// Icon rows keyed by the ID column; a repeated ID makes LoadIcon throw on Add.
    /// </summary>
    private Dictionary<int, IconInfo> m_dictIconInfo = new Dictionary<int, IconInfo>();
    /// <summary>
    /// Smallest positive TicketCount seen by LoadBonus; it starts at 10000, so it stays 10000 when
    /// no row has a positive count.
    /// </summary>
    private int m_minTicket = 10000;
    /// <summary>
    /// Largest kept multiple over all bonus rows; it starts at 1 and each row adds at least 1, so
    /// it never drops below 1.
    /// </summary>
    private int m_maxBonus = 1;
    /// <summary>
    /// Largest multiple per ticket type; a type with no bonus row is absent, and GetMaxBonus then
    /// reports 0.
    /// </summary>
    private Dictionary<CommonDefine.SlotMachineTicketType, int> m_dictMaxBonus = new Dictionary<CommonDefine.SlotMachineTicketType, int>();
    private int m_maxPrize = 0;
    /// <summary>
    /// Largest BasePrize per ticket type, updated once each icon row has been fully read.
    /// </summary>
    private Dictionary<CommonDefine.SlotMachineTicketType, int> m_dictMaxPrize = new Dictionary<CommonDefine.SlotMachineTicketType, int>();

    /// <summary>
    /// Written only by SetLastTotalWinning and read only through LastTotalWinning; this class does
    /// no arithmetic with it.
    /// </summary>
    private int m_lastTotalWinning;
    private CommonDefine.SlotMachineResultType m_lastResultType;

    private class BonusInfo
    {
        public int ticketCount;
        /// <summary>
        /// Multiples in column order, Multiple1 first, keeping only those whose WinRatio is
        /// positive; a multiple's position in this list is the grade that GetGrade returns.
        /// </summary>
        public List<int> listBonus;
    }

    private class IconInfo
    {
        public int icon1;
        public int icon2;
        public int icon3;
        public CommonDefine.SlotMachineTicketType ticketType;
        public int prize;
    }

    string SlotInfoFilePath
    {
        get { return Path.Combine(Application.temporaryCachePath, slotinfo_filename); }
    }

    string SlotBonusInfoFilePath
    {
        get { return Path.Combine(Application.temporaryCachePath, slotbonusinfo_filename); }
    }

    public int MinTicket { get { return m_minTicket; } }
    public int MaxBonus { get { return m_maxBonus; } }
    public int MaxPrize { get { return m_maxPrize; } }
    /// <summary>
    /// Global best payout, the largest base prize times the largest multiple, which may come from
    /// different ticket types; a prize of 500 and a multiple of 10 give 5000.
    /// </summary>
    public int BestPrize { get { return m_maxPrize * m_maxBonus; } }
    public int LastTotalWinning {get {return m_lastTotalWinning;}}
    public CommonDefine.SlotMachineResultType LastResultType {get{return m_lastResultType;}}

    private static SlotMachineInfoManager s_instance;

    /// <summary>
    /// Constructor for the SlotMachineInfoManager.
    /// This class is meant to be a singleton, so don't use this constructor. Use the Instance property
    /// to get the global instance of this class.
    /// </summary>
    public SlotMachineInfoManager()
    {
    }

    /// <summary>
    /// Accesses the global instance for the SlotMachineInfoManager.
    /// This class is meant to be a singleton.
    /// </summary>
    public static SlotMachineInfoManager Instance
    {
        get
        {
            // Created lazily on first access; instances built with the public constructor do not
            // share this instance's tables.
            if (s_instance == null)
            {
                s_instance = new SlotMachineInfoManager();
            }
            return s_instance;
        }
    }

    public void Load()
    {
        LoadIcon();
        LoadBonus();
    }

    private void LoadIcon()
    {
        m_dictIconInfo.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(slotinfo_filename);
        // The cached bytes are decrypted and turned into a string, which TinyXmlReader parses;
        // each Node element becomes one icon row.
        byte[] decryptedData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decryptedData));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                // The id and the IconInfo fields start at 0, so a column missing from a node
                // leaves 0, and a missing TicketType casts 0 to the enum.
                int id = 0;
                IconInfo info = new IconInfo();

                // Read("Node") walks the child tags until the closing Node tag, and only opening
                // tags are used for content.
                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                        id = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "TicketType" && xmlReader.isOpeningTag)
                        info.ticketType = (CommonDefine.SlotMachineTicketType)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Combination1" && xmlReader.isOpeningTag)
                        info.icon1 = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Combination2" && xmlReader.isOpeningTag)
                        info.icon2 = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "Combination3" && xmlReader.isOpeningTag)
                        info.icon3 = Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "BasePrize" && xmlReader.isOpeningTag)
                    {
                        info.prize = Convert.ToInt32(xmlReader.content);
                        m_maxPrize = Mathf.Max(m_maxPrize, info.prize);
                    }
                }

                // The first row of a type seeds its entry, and later rows keep the larger prize;
                // rows of 300 and then 500 for the same type store 500.
                if (!m_dictMaxPrize.ContainsKey(info.ticketType))
                    m_dictMaxPrize.Add(info.ticketType, info.prize);
                else
                    m_dictMaxPrize[info.ticketType] = Mathf.Max(info.prize, m_dictMaxPrize[info.ticketType]);

                m_dictIconInfo.Add(id, info);
            }
        }
    }

    private void LoadBonus()
    {
        m_dictBonusList.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(slotbonusinfo_filename);
        byte[] decryptedData = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(decryptedData));
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                BonusInfo bonusInfo = new BonusInfo();
                // A row with no TicketType column is filed under Free.
                CommonDefine.SlotMachineTicketType ticketType = CommonDefine.SlotMachineTicketType.Free;
                
                bonusInfo.listBonus = new List<int>();

                // Multiples and win ratios go into slots indexed by column number minus one, so
                // the columns can appear in any order before the filter below.
                int[] iBonus = new int[MAX_BONUS_COUNT];
                int[] iWinRatio = new int[MAX_BONUS_COUNT];

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "TicketType" && xmlReader.isOpeningTag)
                        ticketType = (CommonDefine.SlotMachineTicketType)Convert.ToInt32(xmlReader.content);

                    if (xmlReader.tagName == "TicketCount" && xmlReader.isOpeningTag)
                    {
                        bonusInfo.ticketCount = Convert.ToInt32(xmlReader.content);
                        // A zero or negative count is kept in the row but never lowers MinTicket.
                        if (bonusInfo.ticketCount>0)
                            m_minTicket = Mathf.Min(bonusInfo.ticketCount, m_minTicket);
                    }

                    // Each child tag is tested against all ten MultipleN and WinRatioN names, and
                    // column N fills slot N-1.
                    for (int i = 1; i <= MAX_BONUS_COUNT; i++)
                    {
                        if (xmlReader.tagName == "Multiple" + i && xmlReader.isOpeningTag)
                            iBonus[i - 1] = Convert.ToInt32(xmlReader.content);

                        if (xmlReader.tagName == "WinRatio" + i && xmlReader.isOpeningTag)
                            iWinRatio[i - 1] = Convert.ToInt32(xmlReader.content);
                    }
                }

                for (int i = 0; i < MAX_BONUS_COUNT; i++)
                {
                    // Multiples 1, 2 and 5 with win ratios 50, 0 and 10 leave listBonus as 1 and
                    // 5.
                    if (iWinRatio[i] > 0)
                        bonusInfo.listBonus.Add(iBonus[i]);
                }

                int rowMaxBonus = Mathf.Max(1, Mathf.Max(bonusInfo.listBonus.ToArray()));
                m_maxBonus = Mathf.Max(m_maxBonus, rowMaxBonus);

                // Records this row's own maximum, at least 1. A row topping at 3 followed by a
                // row of another type topping at 2 stores 3 and 2 for their types.
                if (!m_dictMaxBonus.ContainsKey(ticketType))
                    m_dictMaxBonus.Add(ticketType, rowMaxBonus);
                else
                    m_dictMaxBonus[ticketType] = Mathf.Max(rowMaxBonus, m_dictMaxBonus[ticketType]);

                m_dictBonusList.Add(ticketType, bonusInfo);
            }
        }
    }

    /// <summary>
    /// The grade is the bonus's position in the row whose TicketCount equals ticketCount; with
    /// listBonus 1, 2, 5 and 10, a bonus of 5 gives 2. An unknown ticket count and a multiple
    /// missing from the list both give 0, the same as the first multiple.
    /// </summary>
    public int GetGrade(int ticketCount, int bonus)
    {
        BonusInfo bonusInfo = GetBonusInfoFromTicketCount(ticketCount);
        if (bonusInfo == null)
            return 0;

        int iCount = bonusInfo.listBonus.Count;
        for (int i = 0; i < iCount; i++)
        {
            if (bonusInfo.listBonus[i] == bonus)
                return i;
        }

        return 0;
    }

    public CommonDefine.SlotMachineResultType GetResultType(int grade)
    {
        // The thresholds come from ShardConfigInfo, and MegaWin is tested first, so a grade that
        // meets both thresholds is MegaWin.
        if (grade >= ShardConfigInfo.Instance.SlotMachineGradeMegaWin)
            return CommonDefine.SlotMachineResultType.MegaWin;
        else if (grade >= ShardConfigInfo.Instance.SlotMachineGradeBigWin)
            return CommonDefine.SlotMachineResultType.BigWin;
        else
            return CommonDefine.SlotMachineResultType.Normal;
    }

    public CommonDefine.SlotMachineResultType GetResultType(int ticketCount,int bonus)
    {
        return GetResultType(GetGrade(ticketCount, bonus));
    }

    public int[] GetBonusList(int ticketCount)
    {
        BonusInfo bonusInfo = GetBonusInfoFromTicketCount(ticketCount);
        if (bonusInfo != null)
            return bonusInfo.listBonus.ToArray();


        // Fallback when no row has this ticket count: a single multiple of 1.
        return new int[1] { 1 };
    }

    public CommonDefine.SlotMachineTicketType GetIconTicketType(int id)
    {
        IconInfo info;
        if (m_dictIconInfo.TryGetValue(id, out info))
            return info.ticketType;

        return CommonDefine.SlotMachineTicketType.Invalid;
    }

    public void GetIconInfo(int id , out int icon1 , out int icon2 , out int icon3)
    {
        // The outputs are zeroed first, so an unknown id yields 0, 0 and 0.
        icon1 = 0;
        icon2 = 0;
        icon3 = 0;
        IconInfo info;
        if (m_dictIconInfo.TryGetValue(id, out info))
        {
            icon1 = info.icon1;
            icon2 = info.icon2;
            icon3 = info.icon3;
        }
    }

    public int GetPrize(int id)
    {
        IconInfo info;
        if (m_dictIconInfo.TryGetValue(id, out info))
            return info.prize;

        return 0;
    }

    private BonusInfo GetBonusInfoFromTicketCount(int ticketCount)
    {
        // A linear scan comparing TicketCount; if two rows share a count, the one the dictionary
        // enumerates first is returned.
        foreach (BonusInfo bonusInfo in m_dictBonusList.Values)
        {
            if (bonusInfo.ticketCount == ticketCount)
                return bonusInfo;
        }

        return null;
    }

    public int GetTicketCount(CommonDefine.SlotMachineTicketType ticketType)
    {
        BonusInfo bonusInfo;
        if (m_dictBonusList.TryGetValue(ticketType, out bonusInfo))
            return bonusInfo.ticketCount;

        // Returns 0 when the ticket type has no bonus row.
        return 0;
    }

    public int[] IconIds
    {
        get
        {
            // A new array of the current IDs, in the dictionary's enumeration order.
            int[] ids = new int[m_dictIconInfo.Keys.Count];
            m_dictIconInfo.Keys.CopyTo(ids, 0);
            return ids;
        }
    }

    public void SetLastTotalWinning(int totalWinning)
    {
        m_lastTotalWinning = totalWinning;
    }

    public void SetLastSlotMachineResultType(CommonDefine.SlotMachineResultType type)
    {
        m_lastResultType = type;
    }

    public int GetMaxBonus(CommonDefine.SlotMachineTicketType ticketType)
    {
        int maxBonus = 0;
        // TryGetValue leaves maxBonus at 0 when the type is missing.
        m_dictMaxBonus.TryGetValue(ticketType, out maxBonus);
        return maxBonus;
    }

    public int GetMaxPrize(CommonDefine.SlotMachineTicketType ticketType)
    {
        int maxPrize = 0;
        m_dictMaxPrize.TryGetValue(ticketType, out maxPrize);
        return maxPrize;
    }

    public int GetBestPrize(CommonDefine.SlotMachineTicketType ticketType)
    {
        // With a largest multiple of 3 and a largest prize of 500 this gives 1500; the result is 0
        // if the type has no icon row or no bonus row.
        return GetMaxBonus(ticketType) * GetMaxPrize(ticketType);
    }
}
