/*
 * Offers chip packages that reach a goal grade. OnIn pairs each chip cash-shop product with its
 * package, sorts them by chip amount and picks the smallest package that covers the shortfall,
 * plus the next larger one. These two fill the side slots, or the fit alone fills the center slot
 * when no larger package exists. OnIn also shows the goal grade with its chip minimum and an
 * invite reward block that changes the background scale and panel position. SetGoalGrade must run
 * before OnIn, and a purchase callback held between OnIn and OnDisable closes the popup once the
 * chips reach the goal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupChipsNeeded : UIPopupPanel
{
    /// <summary>
    /// Pairs a cash-shop entry with its package, so sorting and selection can read the chip amount
    /// while the slots receive the shop entry.
    /// </summary>
    private class CashShopPackageInfo
    {
        public CashShopInfo cashShopInfo;
        public PackageItemInfo packageItemInfo;

        public CashShopPackageInfo(CashShopInfo _cashShopInfo, PackageItemInfo _packageItemInfo)
        {
            cashShopInfo = _cashShopInfo;
            packageItemInfo = _packageItemInfo;
        }
    }

    public PanelShopProductSlot panelShopProductSlotLeft;
    public PanelShopProductSlot panelShopProductSlotRight;
    public PanelShopProductSlot panelShopProductSlotCenter;

    public UISprite spriteGrade;
    public UILabel labelGoalChip;

    public Vector3 defaultPosition;
    public Vector3 defaultBackScale;

    public Vector3 inviteFriendPosition;
    public Vector3 inviteFriendBackScale;

    public GameObject inviteFriendObject;

    public Transform spriteBack;

    public GameObject btnInviteFriend;
    public UILabel labelInviteCount;
    public UILabel labelInviteReward;

    CommonDefine.UserGrade m_goalGrade;

    private void Awake()
    {
        UIEventListener.Get(btnInviteFriend).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
    }

    protected override void OnIn(bool isFirstCall)
    {
        // Opened here and closed in OnDisable, together with the purchase callback.
        ShopManager.Instance.OpenShop();

        var shopList = new List<CashShopPackageInfo>();
        var cashShopInfos = new List<CashShopInfo>(ShopInfoManager.Instance.GetCashShopInfos(CommonDefine.ProductType.Chip));

        foreach (var cashShopInfo in cashShopInfos)
        {
            var packageItemInfo = ShopInfoManager.Instance.GetPackageItemInfo(cashShopInfo.packageItemID);
            // Products without package info are dropped, because the selection needs the package
            // amount.
            if (packageItemInfo == null)
            {
                continue;
            }

            shopList.Add(new CashShopPackageInfo(cashShopInfo, packageItemInfo));
        }

        // 가격이 오름차순
        shopList.Sort(SortProduct);


        CashShopPackageInfo fitProduct = null;
        CashShopPackageInfo nextProduct = null;
        // Example: a goal minimum of 500,000 with 120,000 chips on hand leaves lackChip at
        // 380,000.
        long goalChip = AccountInfoManager.Instance.GetGradeMinChip(m_goalGrade);
        long lackChip = goalChip - AccountManager.Instance.Chip;
        if (lackChip < 0)
        {
            // 재조정
            lackChip = 0;
        }

        // Continuing the example with sorted amounts 100,000, 400,000 and 1,000,000: index 1 is
        // the first to reach 380,000, so it becomes fitProduct, and the 1,000,000 package becomes
        // nextProduct.
        int length = shopList.Count;
        for (int i = 0; i < length; i++)
        {
            if (shopList[i].packageItemInfo.amount >= lackChip)
            {
                fitProduct = shopList[i];
                if (i + 1 < length)
                {
                    nextProduct = shopList[i + 1];
                }
                break;
            }
        }

        if (fitProduct == null)
        {
            // When no package covers the shortfall, the largest one is offered and nextProduct
            // stays null.
            fitProduct = shopList[length - 1];
        }

        // With no larger package, including when the fit is last in the list, one product is shown
        // alone in the center slot.
        if (nextProduct == null)
        {
            panelShopProductSlotLeft.SetActive(false);
            panelShopProductSlotRight.SetActive(false);
            panelShopProductSlotCenter.SetActive(true);
            panelShopProductSlotCenter.Play(fitProduct.cashShopInfo);
        }
        else
        {
            panelShopProductSlotLeft.SetActive(true);
            panelShopProductSlotRight.SetActive(true);
            panelShopProductSlotCenter.SetActive(false);

            panelShopProductSlotLeft.Play(fitProduct.cashShopInfo);
            panelShopProductSlotRight.Play(nextProduct.cashShopInfo);
        }

        spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(m_goalGrade);
        labelGoalChip.text = Localization.instance.Get("Number", goalChip);


        AccountRewardInfo accountRewardInfo = AccountRewardManager.Instance.GetInviteFriendRewardInfo(CommonDefine.RewardCostType.Chip, AccountManager.Instance.InviteFriendCount);

        // The reward block shows only when the shard allows rewards and a chip reward exists for
        // the current invite count.
        bool canActive = ShardConfigInfo.Instance.CanRecvReward ?
            accountRewardInfo != null : false;

        if (canActive)
        {
            int step = AccountRewardManager.Instance.GetInviteFriendCount(accountRewardInfo.rewardType);
            labelInviteCount.text = Localization.instance.Get("PopupChipsNeeded_InviteFriend_FriendCount", step);
            labelInviteReward.text = Localization.instance.Get("Number", accountRewardInfo.rewardCost);
        }
        inviteFriendObject.SetActive(canActive);

        // The background scale and panel position follow the block's visibility, switching between
        // the two layouts set in the inspector.
        spriteBack.localScale = (canActive) ? inviteFriendBackScale : defaultBackScale;
        _transform.localPosition = (canActive) ? inviteFriendPosition : defaultPosition;

        // Paired with the removal in OnDisable.
        ShopManager.Instance.AddPurchaseCompleteDelegate(PurchaseComplete);
    }

    private void OnDisable()
    {
        ShopManager.Instance.DeletePurchaseCompleteDelegate(PurchaseComplete);
        ShopManager.Instance.CloseShop();
    }

    public void SetGoalGrade(CommonDefine.UserGrade grade)
    {
        m_goalGrade = grade;
    }

    private int SortProduct(CashShopPackageInfo a, CashShopPackageInfo b)
    {
        // Ascending by chip amount, which the selection loop in OnIn relies on.
        return a.packageItemInfo.amount.CompareTo(b.packageItemInfo.amount);
    }

    private void PurchaseComplete(bool isSuccess, CashShopInfo product)
    {
        // Closes only on a successful purchase that brings the chips up to the goal minimum; a
        // smaller package leaves the popup open.
        if (isSuccess && AccountManager.Instance.Chip >= AccountInfoManager.Instance.GetGradeMinChip(m_goalGrade))
        {
            Out();
        }
    }

    void OnClickFunction(GameObject go)
    {
        if (btnInviteFriend == go)
        {
            // Without a login, the login runs first, and on success the invite popup opens instead
            // of the invite being sent from here.
            if (AccountManager.Instance.IsFacebookLogin)
            {
                FacebookManager.Instance.InviteFriend(Localization.instance.Get("FacebookInvite_Message1"), null);
            }
            else
            {
                FacebookManager.Instance.Login(OnFacebookLoginComplete);
            }
        }
    }

    private void OnFacebookLoginComplete(bool success)
    {
        if (success)
        {
            PopupUI.Instance.OpenInviteFriendFacebook();
        }
    }
}
