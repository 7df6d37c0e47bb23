/*
 * Reads six encrypted XML shop tables from ResourceManager's cache, decrypts each with
 * GalnevexCommon.Galnevex_Xts and parses its Node elements with TinyXmlReader. The results become
 * cash-shop, package, ball, pin, in-game item and refill records that other code looks up. Load
 * runs the six loaders in turn, and each loader clears its own collection first, so calling Load
 * again rebuilds from the data now cached. Callers such as ShopManager reach everything through
 * the lazily created Instance. It also keeps per-product sale deadlines pushed in through
 * ProductRemainTime and answers time-limit checks from those deadlines together with the account's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ShopInfoManager
{
    const string cashshopinfo_filename = "_RefCashShop.xts";
    const string packageiteminfo_filename = "_RefPackageItem.xts";
    const string ballshopinfo_filename = "_RefBallShop.xts";
    const string pinshopinfo_filename = "_RefPinShop.xts";
    const string ingameshopinfo_filename = "_RefInGameShop.xts";
    const string refillinfo_filename = "_RefRefill.xts";

    static ShopInfoManager s_instance = null;

    /// <summary>
    /// Cash-shop products grouped by type. LoadCashShopInfo creates exactly seven buckets (Cash,
    /// Chip, Ticket, InGameItem, Special, Refill, Etc), so rows of any other type are dropped, and
    /// GetCashShopInfos with any other type throws KeyNotFoundException.
    /// </summary>
    Dictionary<CommonDefine.ProductType, List<CashShopInfo>> m_dictCashShopInfo = new Dictionary<CommonDefine.ProductType, List<CashShopInfo>>();
    /// <summary>
    /// Package contents keyed by package ID; one package can hold several rows that share that ID,
    /// kept in file order.
    /// </summary>
    Dictionary<int, List<PackageItemInfo>> m_dictPackageItemInfo = new Dictionary<int, List<PackageItemInfo>>();
    List<BallShopProductInfo> m_listBallProductInfo = new List<BallShopProductInfo>();
    List<PinShopProductInfo> m_listPinProductInfo = new List<PinShopProductInfo>();
    List<IngameItemProductInfo> m_listIngameItemProductInfo = new List<IngameItemProductInfo>();
    /// <summary>
    /// Absolute sale deadlines per cash-shop product ID, set only through ProductRemainTime; unlike
    /// the loaded tables, Load does not clear it.
    /// </summary>
    Dictionary<int, DateTime> m_dictProductRemainTime = new Dictionary<int, DateTime>();
    /// <summary>
    /// Refill tiers keyed by their ID; TryGetRefillInfo searches them by chip range instead of by
    /// key.
    /// </summary>
    Dictionary<int, RefillInfo> m_dictRefillInfo = new Dictionary<int, RefillInfo>();

    /// <summary>
    /// Store product IDs of the cash-shop rows that passed the OS and type filters, in file order,
    /// returned by GetStoreProductIds.
    /// </summary>
    List<string> m_listStoreProductId = new List<string>();

    public ShopInfoManager() { }

    /// <summary>
    /// Creates the shared instance on first read; the check and the creation have no lock around
    /// them.
    /// </summary>
    public static ShopInfoManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ShopInfoManager();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// The loaders share no state, so their order does not change the result; each one fetches,
    /// decrypts and parses its own file from ResourceManager's cache.
    /// </summary>
    public void Load()
    {        
        LoadCashShopInfo();
        LoadPackageItemInfo();
        LoadBallInfo();
        LoadPinInfo();
        LoadIngameItemProductInfo();
        LoadRefillInfo();
    }

    /// <summary>
    /// Rebuilds the type buckets and the store product ID list together, so a row ends up in both
    /// or in neither.
    /// </summary>
    void LoadCashShopInfo()
    {
        m_listStoreProductId.Clear();
        m_dictCashShopInfo.Clear();
        // All seven buckets exist even when a type has no rows, so GetCashShopInfos for these
        // types returns an empty array instead of throwing.
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Cash, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Chip, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Ticket, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.InGameItem, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Special, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Refill, new List<CashShopInfo>());
        m_dictCashShopInfo.Add(CommonDefine.ProductType.Etc, new List<CashShopInfo>());

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(cashshopinfo_filename);
        // The cache holds the table encrypted; TinyXmlReader only sees the decrypted bytes after
        // Utility.ToString has turned them into text.
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        // The outer loop walks tags until an opening Node tag starts a product row.
        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                // A row keeps these defaults for any tag it omits; for example, a row without
                // SalesPolicy is Always, and one without OSType has an empty OS type for the
                // validity check.
                int id = 0;
                CommonDefine.ProductType productType = CommonDefine.ProductType.Cash;
                string productName = String.Empty;
                string productId = String.Empty;
                string productDesc = String.Empty;
                int packageItemId = 0;
                bool repurchase = false;
                CommonDefine.ShopSalesPolicy salesPolicy = CommonDefine.ShopSalesPolicy.Always;
                float activePeriod = 0f;
                float retailPrice = 0f;
                float price = 0f;
                float salePercentage = 0f;
                bool isBestDeal = false;
                string shopUrl = string.Empty;
                string popupUrl = string.Empty;
                int viewId = 0;
                bool isDisplayType = false;
                int isSale = 0;
                string osType = string.Empty;

                // Reads the tags inside this Node. Each tag is tested by its own if, so a repeated
                // tag overwrites the earlier value.
                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ProductType" && xmlReader.isOpeningTag)
                    {
                        // The integer is cast straight to the enum; a number outside the seven
                        // buckets is filtered out at the ContainsKey check below.
                        productType = (CommonDefine.ProductType)Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ProductName" && xmlReader.isOpeningTag)
                    {
                        productName = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ProductID" && xmlReader.isOpeningTag)
                    {
                        productId = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ProductDesc" && xmlReader.isOpeningTag)
                    {
                        productDesc = Convert.ToString(xmlReader.content);
                        // Turns the two-character sequence backslash-n stored in the table into a
                        // real line break, so descriptions can span several lines.
                        productDesc = productDesc.Replace("\\n", "\n");
                    }
                    if (xmlReader.tagName == "PackageItemID" && xmlReader.isOpeningTag)
                    {
                        packageItemId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "Repurchase" && xmlReader.isOpeningTag)
                    {
                        // Only the value 1 means true; 0, 2 or any other number reads as false.
                        repurchase = (Convert.ToInt32(xmlReader.content) == 1);
                    }
                    if (xmlReader.tagName == "SalesPolicy" && xmlReader.isOpeningTag)
                    {
                        salesPolicy = (CommonDefine.ShopSalesPolicy)Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ActivePeriod" && xmlReader.isOpeningTag)
                    {
                        // The table value is in hours and is stored in seconds: 24 becomes 24 * 60
                        // * 60 = 86400. IsInProductRemainTime compares this against the account's
                        // lifetime in seconds.
                        activePeriod = Convert.ToSingle(xmlReader.content) * 60f * 60f;
                    }
                    if (xmlReader.tagName == "RetailPrice" && xmlReader.isOpeningTag)
                    {
                        // Stored in hundredths: 499 becomes 4.99. Price below uses the same scale.
                        retailPrice = Convert.ToSingle(xmlReader.content) * 0.01f;
                    }
                    if (xmlReader.tagName == "Price" && xmlReader.isOpeningTag)
                    {
                        price = Convert.ToSingle(xmlReader.content) * 0.01f;
                    }
                    if (xmlReader.tagName == "DiscountRate" && xmlReader.isOpeningTag)
                    {
                        // Kept exactly as read; ShopManager.HasSaleItem treats any nonzero value
                        // as a sale.
                        salePercentage = Convert.ToSingle(xmlReader.content);
                    }
                    if (xmlReader.tagName == "IsBestDeal" && xmlReader.isOpeningTag)
                    {
                        isBestDeal = (Convert.ToInt32(xmlReader.content) == 1);
                    }
                    if (xmlReader.tagName == "ShopUrl" && xmlReader.isOpeningTag)
                    {
                        shopUrl = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "PopupUrl" && xmlReader.isOpeningTag)
                    {
                        popupUrl = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ViewID" && xmlReader.isOpeningTag)
                    {
                        viewId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "IsDisplay" && xmlReader.isOpeningTag)
                    {
                        isDisplayType = (Convert.ToInt32(xmlReader.content) == 1);
                    }
                    // Kept as the raw integer, unlike IsDisplay, which becomes a bool.
                    if (xmlReader.tagName == "ISSale" && xmlReader.isOpeningTag)
                    {
                        isSale = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "OSType" && xmlReader.isOpeningTag)
                    {
                        osType = Convert.ToString(xmlReader.content);
                    }
                }

                // Rows whose OS type fails CommonDefine.IsValidOsType are skipped before anything
                // is added, so neither the bucket nor the store ID list sees them.
                if (CommonDefine.IsValidOsType(osType) == false) continue;
                // Guards the bucket indexer below against product types outside the seven
                // pre-created keys.
                if (m_dictCashShopInfo.ContainsKey(productType) == false) continue;

                m_dictCashShopInfo[productType].Add(new CashShopInfo(id, productType, productName, productId, productDesc, packageItemId,
                                                                        repurchase, salesPolicy, activePeriod, retailPrice, price,
                                                                        salePercentage, isBestDeal, shopUrl, popupUrl,
                                                                        viewId, isDisplayType, isSale));

                m_listStoreProductId.Add(productId);
            }
        }
    }

    /// <summary>
    /// Groups package rows by ID. Every row with the same ID joins one list, which is how a single
    /// package grants several items.
    /// </summary>
    void LoadPackageItemInfo()
    {
        m_dictPackageItemInfo.Clear();

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(packageiteminfo_filename);
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int id = 0;
                CommonDefine.PackageItemType packageItemType = CommonDefine.PackageItemType.Cash;
                int itemId = 0;
                // Amounts are 64-bit, so cash and chip grants beyond int range still parse;
                // ShopManager narrows Ticket and in-game item amounts to int when granting them.
                long amount = 0;
                long retailAmount = 0;
                int iconId = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ItemType" && xmlReader.isOpeningTag)
                    {
                        packageItemType = (CommonDefine.PackageItemType)Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ItemID" && xmlReader.isOpeningTag)
                    {
                        itemId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "RetailAmount" && xmlReader.isOpeningTag)
                    {
                        retailAmount = Convert.ToInt64(xmlReader.content);
                    }
                    if (xmlReader.tagName == "Amount" && xmlReader.isOpeningTag)
                    {
                        amount = Convert.ToInt64(xmlReader.content);
                    }
                    if (xmlReader.tagName == "IconID" && xmlReader.isOpeningTag)
                    {
                        iconId = Convert.ToInt32(xmlReader.content);
                    }
                }

				// The first row for an ID creates its list and later rows append to it, keeping
				// file order; GetPackageItemInfo relies on this to return the first row.
				if (m_dictPackageItemInfo.ContainsKey(id) == false)
					m_dictPackageItemInfo.Add (id, new List<PackageItemInfo>());
				m_dictPackageItemInfo[id].Add (new PackageItemInfo (id, packageItemType, itemId, retailAmount, amount, iconId));

            }
        }
    }

    /// <summary>
    /// Every Node becomes a ball product. Unlike the cash shop, no OS or type filter applies here.
    /// </summary>
    void LoadBallInfo()
    {
        m_listBallProductInfo.Clear();

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(ballshopinfo_filename);
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int id = 0;
                string codeName = String.Empty;
                int ballId = 0;
				// ShopManager compares BuyLevel with the account level to choose the cost. While
				// the level is below it, the unlock cost applies; at or above it, the buy cost
				// applies.
				int buyLevel = 0;
                CommonDefine.CostType unlockType = CommonDefine.CostType.Cash;
                int unlockValue = 0;
                CommonDefine.CostType buyType = CommonDefine.CostType.Cash;
                int buyValue = 0;
                int viewId = 0;
                int displayType = 0;
                int isSale = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "CodeName" && xmlReader.isOpeningTag)
                    {
                        codeName = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "RefBallID" && xmlReader.isOpeningTag)
                    {
                        ballId = Convert.ToInt32(xmlReader.content);
                    }
					if (xmlReader.tagName == "BuyLevel" && xmlReader.isOpeningTag)
					{
						buyLevel = Convert.ToInt32(xmlReader.content);
					}
					if (xmlReader.tagName == "UnlockCostType" && xmlReader.isOpeningTag)
                    {
						unlockType = (CommonDefine.CostType)Convert.ToInt32(xmlReader.content);
                    }
					if (xmlReader.tagName == "UnlockCost" && xmlReader.isOpeningTag)
                    {
						unlockValue = Convert.ToInt32(xmlReader.content);
                    }
					if (xmlReader.tagName == "BuyCostType" && xmlReader.isOpeningTag)
					{
						buyType = (CommonDefine.CostType)Convert.ToInt32(xmlReader.content);
					}
					if (xmlReader.tagName == "BuyCost" && xmlReader.isOpeningTag)
					{
						buyValue = Convert.ToInt32(xmlReader.content);
					}
					if (xmlReader.tagName == "ViewID" && xmlReader.isOpeningTag)

                    {
                        viewId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "IsDisplay" && xmlReader.isOpeningTag)
                    {
                        // Kept as an int; ShopManager counts a ball as shown only when this value
                        // equals 1.
                        displayType = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ISSale" && xmlReader.isOpeningTag)
                    {
                        isSale = Convert.ToInt32(xmlReader.content);
                    }
                }

				// Rows are appended to a list, so rows with duplicate IDs are all kept.
				m_listBallProductInfo.Add(new BallShopProductInfo(id, codeName, ballId, buyLevel, unlockType, unlockValue, buyType, buyValue, viewId, displayType, isSale));
			}
        }
    }

    /// <summary>
    /// Same row shape as the ball table without the level and unlock fields; here IsDisplay is
    /// stored as a bool (1 gives true).
    /// </summary>
    void LoadPinInfo()
    {
        m_listPinProductInfo.Clear();

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(pinshopinfo_filename);
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int id = 0;
                string codeName = String.Empty;
                int pinId = 0;
                CommonDefine.CostType buyType = CommonDefine.CostType.Cash;
                int buyValue = 0;
                int viewId = 0;
                bool displayType = false;
                int isSale = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "CodeName" && xmlReader.isOpeningTag)
                    {
                        codeName = Convert.ToString(xmlReader.content);
                    }
                    if (xmlReader.tagName == "RefPinID" && xmlReader.isOpeningTag)
                    {
                        pinId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "BuyCostType" && xmlReader.isOpeningTag)
                    {
                        buyType = (CommonDefine.CostType)Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "BuyCost" && xmlReader.isOpeningTag)
                    {
                        buyValue = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ViewID" && xmlReader.isOpeningTag)
                    {
                        viewId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "IsDisplay" && xmlReader.isOpeningTag)
                    {
                        displayType = (Convert.ToInt32(xmlReader.content) == 1);
                    }
                    if (xmlReader.tagName == "ISSale" && xmlReader.isOpeningTag)
                    {
                        isSale = Convert.ToInt32(xmlReader.content);
                    }
                }

                // In this argument list, displayType comes before viewId.
                m_listPinProductInfo.Add(new PinShopProductInfo(id, codeName, pinId, buyType, buyValue, displayType, viewId, isSale));
            }
        }
    }

    /// <summary>
    /// Loads in-game item prices; GetIngameItemProductInfoCost matches on ItemID, not on ID.
    /// </summary>
    void LoadIngameItemProductInfo()
    {
        m_listIngameItemProductInfo.Clear();

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(ingameshopinfo_filename);
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int id = 0;
                int itemId = 0;
                CommonDefine.CostType costType = CommonDefine.CostType.Cash;
                int costValue = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ItemID" && xmlReader.isOpeningTag)
                    {
                        itemId = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "CostType" && xmlReader.isOpeningTag)
                    {
                        costType = (CommonDefine.CostType)Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "Cost" && xmlReader.isOpeningTag)
                    {
                        costValue = Convert.ToInt32(xmlReader.content);
                    }
                }

                m_listIngameItemProductInfo.Add(new IngameItemProductInfo(id, itemId, costType, costValue));
            }
        }
    }

    /// <summary>
    /// Each refill tier maps an inclusive chip range to a product ID, which here is parsed as an
    /// int rather than a store string.
    /// </summary>
    void LoadRefillInfo()
    {
        m_dictRefillInfo.Clear();

        byte[] cipherBytes = ResourceManager.Instance.GetCacheData(refillinfo_filename);
        byte[] plainBytes = GalnevexCommon.Galnevex_Xts.Decrypt(cipherBytes);

        TinyXmlReader xmlReader = new TinyXmlReader(Utility.ToString(plainBytes));

        while (xmlReader.Read())
        {
            if (xmlReader.tagName == "Node" && xmlReader.isOpeningTag)
            {
                int id = 0;
                long minValue = 0;
                long maxValue = 0;
                int productId = 0;

                while (xmlReader.Read("Node"))
                {
                    if (xmlReader.tagName == "ID" && xmlReader.isOpeningTag)
                    {
                        id = Convert.ToInt32(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ChipAmount_Min" && xmlReader.isOpeningTag)
                    {
                        minValue = Convert.ToInt64(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ChipAmount_Max" && xmlReader.isOpeningTag)
                    {
                        maxValue = Convert.ToInt64(xmlReader.content);
                    }
                    if (xmlReader.tagName == "ProductID" && xmlReader.isOpeningTag)
                    {
                        productId = Convert.ToInt32(xmlReader.content);
                    }
                }

                // Dictionary.Add throws ArgumentException on a repeated ID, which stops the rest
                // of this table from loading.
                m_dictRefillInfo.Add(id, new RefillInfo(id, minValue, maxValue, productId));
            }
        }
    }

    /// <summary>
    /// Scans every bucket in turn and returns the first row with this ID in bucket and file order,
    /// or null when no row matches.
    /// </summary>
    public CashShopInfo GetCashShopInfo(int id)
    {
        foreach (List<CashShopInfo> list in m_dictCashShopInfo.Values)
        {
            foreach (CashShopInfo info in list)
            {
                if (info.id == id)
                {
                    return info;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Compares the store product string exactly (ordinal and case-sensitive) and returns null when
    /// no row has it.
    /// </summary>
    public CashShopInfo GetCashShopInfoFromProductID(string productID)
    {
        foreach (List<CashShopInfo> list in m_dictCashShopInfo.Values)
        {
            foreach (CashShopInfo info in list)
            {
                if (info.productId == productID)
                {
                    return info;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a new array, so callers cannot change the bucket; a type outside the seven buckets
    /// throws KeyNotFoundException.
    /// </summary>
    public CashShopInfo[] GetCashShopInfos(CommonDefine.ProductType type)
    {
        return m_dictCashShopInfo[type].ToArray();
    }

    /// <summary>
    /// Returns null rather than an empty array for an unknown package ID;
    /// ShopManager.PurchaseComplete checks for both.
    /// </summary>
    public PackageItemInfo[] GetPackageItemInfos(int packageID)
    {
        if (m_dictPackageItemInfo.ContainsKey(packageID))
            return m_dictPackageItemInfo[packageID].ToArray();
        else
            return null;
    }

	/// <summary>
	/// Returns only the first row of a package in file order, or null when the ID is unknown or its
	/// list is empty.
	/// </summary>
	public PackageItemInfo GetPackageItemInfo(int packageID)
	{
		if (m_dictPackageItemInfo.ContainsKey(packageID))
		{
			if(m_dictPackageItemInfo[packageID].Count == 0 )
				return null;
			return m_dictPackageItemInfo[packageID][0];
		}
		else
			return null;
	}

    public BallShopProductInfo[] GetBallProductInfo()
    {
        return m_listBallProductInfo.ToArray();
    }

    public PinShopProductInfo[] GetPinProductInfo()
    {
        return m_listPinProductInfo.ToArray();
    }

    /// <summary>
    /// Returns a copy of the filtered store IDs in load order; it is empty until Load has run.
    /// </summary>
    public string[] GetStoreProductIds()
    {
        return m_listStoreProductId.ToArray();
    }

    /// <summary>
    /// Prefers the price string InAppManager reports for this store ID. When that is null or empty,
    /// it builds a fallback from the ShopProductSlot_Cost_Store localization entry with "$" and
    /// defaultcost, for example defaultcost 4.99.
    /// </summary>
    public string GetStoreCost(string storeProductId, float defaultcost)
    {
        string storePrice = InAppManager.Instance.GetStoreProductFormatedPrice(storeProductId);

        if (String.IsNullOrEmpty(storePrice))
        {
            return Localization.instance.Get("ShopProductSlot_Cost_Store", "$", defaultcost);
        }
        else
        {
            return storePrice;
        }
    }

    /// <summary>
    /// Rewind's cost always comes from ShardConfigInfo, never from the table. Other items take the
    /// first row whose ItemID equals the enum's integer value, and 0 means no row was found.
    /// </summary>
    public int GetIngameItemProductInfoCost(CommonDefine.InGameItem itemType)
    {
        if (itemType == CommonDefine.InGameItem.Rewind)
        {
            return ShardConfigInfo.Instance.RewindCostValue;
        }

        foreach (IngameItemProductInfo info in m_listIngameItemProductInfo)
        {
            if (info.itemId == (int)itemType)
            {
                return info.costValue;
            }
        }

        return 0;
    }

    /// <summary>
    /// Turns a relative time in seconds into an absolute deadline: 3600 gives now plus one hour. A
    /// later call for the same ID replaces the deadline.
    /// </summary>
    public void ProductRemainTime(int id, double remainTime)
    {
        if (m_dictProductRemainTime.ContainsKey(id))
        {
            m_dictProductRemainTime[id] = DateTime.Now.AddSeconds(remainTime);
        }
        else
        {
            m_dictProductRemainTime.Add(id, DateTime.Now.AddSeconds(remainTime));
        }
    }

    /// <summary>
    /// Any policy other than Always counts as limited, BeginnerLimitTime included.
    /// </summary>
    public bool IsLimitTimeProduct(int id)
    {
        CashShopInfo info = GetCashShopInfo(id);

        return !(info.shopSalesPolicy == CommonDefine.ShopSalesPolicy.Always);
    }

    /// <summary>
    /// Always is open. BeginnerLimitTime stays open while the account's lifetime in seconds is at
    /// most activePeriod (86000 of 86400 is open). Other policies compare now with the deadline
    /// from ProductRemainTime, and a product with no deadline recorded yet counts as open.
    /// </summary>
    public bool IsInProductRemainTime(int id)
    {
        CashShopInfo info = GetCashShopInfo(id);

        if (info.shopSalesPolicy == CommonDefine.ShopSalesPolicy.Always)
            return true;

        if (info.shopSalesPolicy == CommonDefine.ShopSalesPolicy.BeginnerLimitTime)
        {
            return (AccountManager.Instance.LifeTime.TotalSeconds <= info.activePeriod);
        }

        DateTime remainTime;
        if (m_dictProductRemainTime.TryGetValue(id, out remainTime))
        {
            return (DateTime.Now <= remainTime);
        }

        return true;
    }

    /// <summary>
    /// BeginnerLimitTime always yields a span, negative once the account outlives activePeriod:
    /// 86400 - 90000 gives -3600 s. Otherwise a recorded deadline minus now is returned, which can
    /// also be negative. The method returns false with a zero span only when neither case applies.
    /// </summary>
    public bool TryGetProductRemainTime(CashShopInfo info, out TimeSpan ts)
    {
        if (info.shopSalesPolicy == CommonDefine.ShopSalesPolicy.BeginnerLimitTime)
        {
            ts = TimeSpan.FromSeconds(info.activePeriod - AccountManager.Instance.LifeTime.TotalSeconds);         
            return true;
        }
        
        DateTime DT;
        if (m_dictProductRemainTime.TryGetValue(info.id, out DT))
        {
            ts = DT - DateTime.Now;
            return true;
        }

        ts = new TimeSpan();
        return false;
    }

    /// <summary>
    /// Ranges include both ends. The method returns the first tier whose range holds chip, in
    /// dictionary enumeration order; for example, chip 500 matches a 0 to 1000 tier. With no match,
    /// outInfo stays null.
    /// </summary>
    public bool TryGetRefillInfo(long chip, out RefillInfo outInfo)
    {
        outInfo = null;

        foreach (RefillInfo info in m_dictRefillInfo.Values)
        {
            if (info.minChip <= chip && chip <= info.maxChip)
            {
                outInfo = info;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when the ID is unknown, because TryGetValue leaves info at its default on a
    /// miss.
    /// </summary>
    public RefillInfo GetRefillInfo(int id)
    {
        RefillInfo info = null;
        m_dictRefillInfo.TryGetValue(id, out info);
        return info;
    }
}
