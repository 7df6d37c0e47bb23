/*
 * Runs cash-shop purchases and tracks what the shop has changed. Purchase records one pending
 * product with its extra parameter, asks InAppManager to run the store purchase and shows a
 * purchasing popup. The private PurchaseComplete, subscribed to InAppManager.PurchaseCompleteEvent
 * at construction, clears the pending state, grants the package on success and notifies ShopUI and
 * the registered delegates. Between OpenShop and CloseShop it gathers the kinds of actor data that
 * changed and sends them in one RefreshActorDataReq. It also keeps one-time purchases and purchase
 * counts, and derives affordability, sale and countdown answers from ShopInfoManager's tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopManager
{
    /// <summary>
    /// On failure, product can be null when no purchase was pending.
    /// </summary>
    public delegate void PurchaseCompleteDelegate(bool isSuccess, CashShopInfo product);

    /// <summary>
    /// Only one purchase is held in flight at a time, so a second Purchase before completion
    /// replaces this one.
    /// </summary>
    private CashShopInfo m_processProductInfo = null;
    /// <summary>
    /// The extra value passed to Purchase; for a RefillChip package, it is the number of chips
    /// granted.
    /// </summary>
    private long m_processProductParam1 = 0;

    private PurchaseCompleteDelegate m_purchaseCompleteDelegate = null;

    private static ShopManager s_instance = null;

    /// <summary>
    /// Kinds of actor data changed while the shop is open; CloseShop sends them and then clears the
    /// list.
    /// </summary>
    private List<CommonDefine.ChangeActorData> m_lastChangeActorData = new List<CommonDefine.ChangeActorData>();

    /// <summary>
    /// IDs of non-repurchasable products bought this session; Login clears it and IsSoldOut reads
    /// it.
    /// </summary>
    List<int> m_oneTimePurchased = new List<int>();

    /// <summary>
    /// Purchase counts per cash-shop ID. PurchaseComplete adds one per grant, SetPurchaseCount
    /// overwrites a count, and Login leaves the counts untouched.
    /// </summary>
    Dictionary<int, int> m_dictPurchaseCount = new Dictionary<int, int>();

    /// <summary>
    /// The constructor is private, so Instance creates the only object and Init's event
    /// subscription happens once.
    /// </summary>
    private ShopManager()
    {
        Init();
    }

    public static ShopManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ShopManager();
            }

            return s_instance;
        }
    } 

    /// <summary>
    /// Nothing in this class ever unsubscribes this handler.
    /// </summary>
    void Init()
    {
        InAppManager.PurchaseCompleteEvent += PurchaseComplete;
    }

    public void Login()
    {
        m_oneTimePurchased.Clear();
    }

    public void OpenShop()
    {
        m_lastChangeActorData.Clear();
    }
    /// <summary>
    /// Sends a request only when something changed, as one request covering everything gathered
    /// since OpenShop.
    /// </summary>
    public void CloseShop() 
    {
        if (m_lastChangeActorData.Count > 0)
        {
            BKNetwork.Instance.RefreshActorDataReq(m_lastChangeActorData.ToArray());
        }

        m_lastChangeActorData.Clear();
    }

    public void Purchase(int shopProductId)
    {
        Purchase(shopProductId, 0);
    }

    /// <summary>
    /// The pending fields are set before the store call so that the completion handler can find the
    /// product. An unknown ID returns without touching them or opening the popup.
    /// </summary>
    public void Purchase(int shopProductId, long param1)
    {
        CashShopInfo info = ShopInfoManager.Instance.GetCashShopInfo(shopProductId);
        if (info == null)
            return;

        m_processProductInfo = info;
        m_processProductParam1 = param1;

        PurchaseStore(info, param1);

        ShopUI.Instance.OpenPurchasingPopup();
    }

    /// <summary>
    /// Records both Ball and Actor for the refresh at CloseShop, then reports the purchase to the
    /// UI and to achievements as one ball.
    /// </summary>
    public void PurchasedBall()
    {
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Ball);
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Actor);
        ShopUI.Instance.PurchaseBallSuccess();
		AchievementManager.Instance.PurchaseBall(1);
    }

    public void EquipBall()
    {
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Ball);
		ShopUI.Instance.EquipBall();
    }

    public void PurchasedPin()
    {
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Pin);
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Actor);
        // Uses the same ShopUI success call as a ball purchase.
        ShopUI.Instance.PurchaseBallSuccess();
    }

    public void EquipPin()
    {
        m_lastChangeActorData.Add(CommonDefine.ChangeActorData.Pin);
        
    }

    public int GetPossibleBuyCount()
    {
        return GetPossibleBallBuyCount() + GetPossiblePinBuyCount();
    }

    /// <summary>
    /// Counts balls that the player does not own, that are shown (displayType 1) and that the
    /// player can afford now. A ball is locked while its buyLevel is above the account level, and
    /// then its unlock cost applies: buyLevel 10 at level 8 uses the unlock type and value, while
    /// at level 10 the buy cost applies.
    /// </summary>
    public int GetPossibleBallBuyCount()
    {
        int count = 0;

        BallShopProductInfo[] ballInfo = ShopInfoManager.Instance.GetBallProductInfo();

        foreach (BallShopProductInfo info in ballInfo)
        {
            if (EquipmentManager.Instance.IsMyBall(info.ballId))
                continue;

            if (info.displayType != 1)
                continue;

            bool isLockBall = (info.buyLevel > AccountManager.Instance.Level);

            // Cash costs are checked against the cash balance; any other cost type is checked
            // against chips.
            bool isCash = ((isLockBall) ? (info.unlockCostType == CommonDefine.CostType.Cash) : (info.buyCostType == CommonDefine.CostType.Cash));
			long cost = ((isLockBall) ? (info.unlockCostValue) : (info.buyCostValue));

			if ((isCash && AccountManager.Instance.Cash >= cost) || (!isCash && AccountManager.Instance.Chip >= cost))
			{
				++count;
			}
		}

        return count;
    }

    /// <summary>
    /// Same rule as for balls, but pins have no level lock, so the buy cost always applies.
    /// </summary>
    public int GetPossiblePinBuyCount()
    {
        int count = 0;

        PinShopProductInfo[] pinInfo = ShopInfoManager.Instance.GetPinProductInfo();

        foreach (PinShopProductInfo info in pinInfo)
        {
            if (EquipmentManager.Instance.IsMyPin(info.pinId))
                continue;

            if (info.displayType != true)
                continue;

            bool isCash = (info.buyCostType == CommonDefine.CostType.Cash);
			long cost = info.buyCostValue;

			if ((isCash && AccountManager.Instance.Cash >= cost) || (!isCash && AccountManager.Instance.Chip >= cost))
			{
				++count;
			}
		}

        return count;
    }

    public bool HasSaleItem()
    {
        // Cash Shop에 Sale되는 제품이 하나라도 있으면 true 그렇지 않으며 false
        for (int i = 0; i <= 3; ++i)
        {
            // The loop index is cast to ProductType, so this relies on the enum's numeric values.
            // Each value must be one of ShopInfoManager's seven buckets, or GetCashShopInfos
            // throws.
            CommonDefine.ProductType type = (CommonDefine.ProductType)i;
            bool hasSale = HasSaleItem(type);
            if(hasSale)
            {
                return true;
            }
        }

        bool hasBallSale = HasSaleBallItem();
        if(hasBallSale)
        {
            return true;
        }

		return false;
    }

    /// <summary>
    /// Any nonzero salePercentage counts as a sale, negative values included.
    /// </summary>
    public bool HasSaleItem(CommonDefine.ProductType type)
    {
        CashShopInfo[] shopInfos = ShopInfoManager.Instance.GetCashShopInfos(type);

        foreach (CashShopInfo info in shopInfos)
        {
            if (info.salePercentage != 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasSaleBallItem()
    {
        BallShopProductInfo[] ballInfo = ShopInfoManager.Instance.GetBallProductInfo();

        foreach (BallShopProductInfo info in ballInfo)
        {
            if (info.salePercentage != 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasSalePinItem()
    {
        PinShopProductInfo[] pinInfo = ShopInfoManager.Instance.GetPinProductInfo();

        foreach (PinShopProductInfo info in pinInfo)
        {
            if (info.salePercentage != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Grants every row of the product's package. Cash, chip and ticket rows add their amount to
    /// the balance, in-game items add to that item's count and balls go to equipment. RefillChip
    /// rows add param instead of a table amount. When the package has no rows, it returns early and
    /// does not count the purchase.
    /// </summary>
    public void PurchaseComplete(CashShopInfo cashShopInfo, long param, bool isAddChangeActorData)
    {
        PackageItemInfo[] packageInfo = ShopInfoManager.Instance.GetPackageItemInfos(cashShopInfo.packageItemID);

		if(packageInfo == null || packageInfo.Length == 0)
		{
			return;
		}

        foreach (PackageItemInfo info in packageInfo)
        {
            CommonDefine.ChangeActorData refreshData = CommonDefine.ChangeActorData.Invalid;
            switch (info.packageItemType)
            {
                case CommonDefine.PackageItemType.Cash:
                    {
                        AccountManager.Instance.SetCash(AccountManager.Instance.Cash + info.amount);
                        refreshData = CommonDefine.ChangeActorData.Actor;
                    }
                    break;
                case CommonDefine.PackageItemType.Chip:
                    {
                        AccountManager.Instance.SetChip(AccountManager.Instance.Chip + info.amount);
                        refreshData = CommonDefine.ChangeActorData.Actor;
                    }
                    break;
                case CommonDefine.PackageItemType.Ticket:
                    {
                        AccountManager.Instance.SetTicket(AccountManager.Instance.Ticket + (int)info.amount);
                        refreshData = CommonDefine.ChangeActorData.Actor;
                    }
                    break;
                case CommonDefine.PackageItemType.InGameItem:
                    {
                        AccountManager.Instance.SetInGameItemCount((CommonDefine.InGameItem)info.itemId, (AccountManager.Instance.GetInGameItemCount((CommonDefine.InGameItem)info.itemId) + (int)info.amount));
                        refreshData = CommonDefine.ChangeActorData.ConsumeItem;
                    }
                    break;
                case CommonDefine.PackageItemType.Ball:
                    {
                        EquipmentManager.Instance.AddBall(info.itemId);
                        refreshData = CommonDefine.ChangeActorData.Ball;
                    }               
                    break;
                case CommonDefine.PackageItemType.RefillChip:
                    {
                        AccountManager.Instance.SetChip(AccountManager.Instance.Chip + param);
                        refreshData = CommonDefine.ChangeActorData.Actor;
                    }
                    break;
            }

            // Each refresh kind is recorded once; Invalid means the item type matched no case and
            // needs no refresh.
            if (isAddChangeActorData && refreshData != CommonDefine.ChangeActorData.Invalid && m_lastChangeActorData.Contains(refreshData) == false)
            {
                m_lastChangeActorData.Add(refreshData);
            }

            Fiksu.UploadPurchaseEvent(AccountManager.Instance.UID, cashShopInfo.price, "USD");
        }

        // Non-repurchasable products become sold out for the rest of the session, until Login
        // clears the list.
        if (!cashShopInfo.isRepurchase)
        {
            AddOneTimePurchase(cashShopInfo.id);
        }


        // Counts grants per product: a second purchase of ID 5 moves its count from 1 to 2.
        if (m_dictPurchaseCount.ContainsKey(cashShopInfo.id))
        {
            m_dictPurchaseCount[cashShopInfo.id]++;
        }
        else
        {
            m_dictPurchaseCount.Add(cashShopInfo.id, 1);
        }
    }

    public void AddPurchaseCompleteDelegate(PurchaseCompleteDelegate dele)
    {
        m_purchaseCompleteDelegate += dele;
    }

    public void DeletePurchaseCompleteDelegate(PurchaseCompleteDelegate dele)
    {
        m_purchaseCompleteDelegate -= dele;
    }

    /// <summary>
    /// Passes the account UID, param1 and the store product ID to InAppManager; the private
    /// PurchaseComplete subscribed in Init handles the result.
    /// </summary>
    void PurchaseStore(CashShopInfo info, long param1 )
    {
        InAppManager.Instance.ConsumPurchase(AccountManager.Instance.UID, param1, info.productId);
    }

    public void AddOneTimePurchase(int id)
    {
        m_oneTimePurchased.Add(id);
    }

    public bool IsSoldOut(int id)
    {
        return m_oneTimePurchased.Contains(id);
    }

    /// <summary>
    /// Replaces any locally counted value for this ID.
    /// </summary>
    public void SetPurchaseCount(int id, int count)
    {
        if (m_dictPurchaseCount.ContainsKey(id))
        {
            m_dictPurchaseCount[id] = count;
        }
        else
        {
            m_dictPurchaseCount.Add(id, count);
        }
    }

    /// <summary>
    /// Finds the soonest positive countdown among Special products: with 30 minutes and 2 hours
    /// left, it returns 30 minutes. Spans that are zero or negative are skipped, and false means no
    /// countdown is running.
    /// </summary>
    public bool TryGetShortRemainTime(out TimeSpan ts)
    {
        CashShopInfo[] infos = ShopInfoManager.Instance.GetCashShopInfos(CommonDefine.ProductType.Special);

        bool hasRemainTime = false;
        ts = new TimeSpan();

        foreach (CashShopInfo info in infos)
        {
            TimeSpan tempTs;

            if (ShopInfoManager.Instance.TryGetProductRemainTime(info, out tempTs))
            {
                if (tempTs.TotalSeconds <= 0)
                    continue;

                if (!hasRemainTime || ts > tempTs)
                {
                    ts = tempTs;
                    hasRemainTime = true;
                }
            }
        }

        return hasRemainTime;
    }

    /// <summary>
    /// Returns zero for products never counted, because TryGetValue leaves count at 0 on a miss.
    /// </summary>
    public int GetPurchaseCount(int id)
    {
        int count = 0;
        m_dictPurchaseCount.TryGetValue(id, out count);
        return count;
    }

    /// <summary>
    /// Sums the counts of every product of the given type; a type outside ShopInfoManager's seven
    /// buckets throws.
    /// </summary>
    public int GetPurchaseCountFromProductType(CommonDefine.ProductType type)
    {
        CashShopInfo[] infos = ShopInfoManager.Instance.GetCashShopInfos(type);

        int count = 0;
        foreach (CashShopInfo info in infos)
        {
            count = count + GetPurchaseCount (info.id);
        }
        return count;
    }

    /// <summary>
    /// The pending fields are copied and cleared before any callback runs. As a result,
    /// IsProcessing is already false inside the UI and delegate calls, and a new Purchase started
    /// from them is not wiped out by this run.
    /// </summary>
    void PurchaseComplete(bool isSuccess, int errorCode, string responseData)
    {
        ShopUI.Instance.ClosePurchasingPopup();

        CashShopInfo info = m_processProductInfo;
        long param1 = m_processProductParam1;

        m_processProductInfo = null;
        m_processProductParam1 = 0;

        if (!isSuccess)
        {
            // Delegates still fire on failure, with info possibly null when nothing was pending.
            PopupUI.Instance.OpenPurchaseError(null);

            if (m_purchaseCompleteDelegate != null)
            {
                m_purchaseCompleteDelegate(false, info);
            }
        }
        else if (info != null)
        {
            // Goods are credited and refresh kinds recorded before the UI and listeners hear of
            // the success. A restored purchase (no product pending here) is granted by the title.
            PurchaseComplete(info, param1, true);

            ShopUI.Instance.PurchaseSuccess(info);

            if (m_purchaseCompleteDelegate != null)
            {
                m_purchaseCompleteDelegate(true, info);
            }

            AccountManager.Instance.ADFree();
            AnalyticsManager.Instance.PurchaseShop(info.productId, info.productId, info.price);
        }
    }

    /// <summary>
    /// True from a successful Purchase call until the completion handler runs.
    /// </summary>
    public bool IsProcessing
    {
        get
        {
            return !(m_processProductInfo == null);
        }
    }
}
