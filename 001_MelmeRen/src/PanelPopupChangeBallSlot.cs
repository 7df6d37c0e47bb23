/*
 * Drives one ball entry in the ball-change list. Play takes a shop product, loads its icon texture
 * and optional particle effect, fills the labels and then calls UpdateState. UpdateState derives
 * owned, equipped, locked, sale and currency flags and sets every button, price label and sale
 * animation from them. Update runs UpdateState again once the ball turns up as owned, and shows or
 * hides a created effect by whether the scroll panel can see it. A buy click sends a purchase
 * request or, when the balance is short, opens the shop for that currency; a select click sends an
 * equip request and closes the enclosing popup.
 */
using UnityEngine;

public class PanelPopupChangeBallSlot : MonoBehaviour
{
    /// <summary>
    /// Prices at or above this go to labelPriceBig instead of labelPrice: 9,999,999 stays on the
    /// one-line label, and 10,000,000 moves to the big one.
    /// </summary>
    public const int bigNumber = 10000000;

    public UIPanel draggablePanel;
    public UITexture texBallIcon;
    public GameObject ballParticleRoot;

    public UILabel labelName;
    public UILabel labelLockName;
    public UILabel labelDescription;

    public GameObject spriteCash;
    public GameObject spriteChip;

    public UILabel labelPrice;
    public UILabel labelPriceBig;

    /// <summary>
    /// Each entry in lockObjects is active only while the ball is locked and each in unLockObjects
    /// only while it is not; buyObjects are active only for an unowned ball that is not a spin
    /// item.
    /// </summary>
    public GameObject[] lockObjects;
    public GameObject[] unLockObjects;
    public GameObject[] buyObjects;

    public UILabel labelLockLevel;

    public GameObject btnBuy;
    public GameObject btnSelect;
    public GameObject btnUnlockBuy;
    public GameObject inUse;
    public GameObject btnSpin;

    public GameObject spinObject;

    // sale
    public GameObject buyButtonSaleObject;
    public GameObject unlockBuyButtonSaleObject;
    public UILabel labelBuyButtonSalePercentage;
    public UILabel labelUnlockBuyButtonSalePercentage;
    public Animation animBuyButton;
    public Animation animUnlockBuyButton;

    /// <summary>
    /// Ownership as of the last UpdateState; Update compares it with the live value to detect a
    /// purchase.
    /// </summary>
    bool m_isMyBall;
    BallShopProductInfo m_ballShopProductInfo;
    /// <summary>
    /// Set by Play when an effect asset exists; Update drives particle visibility only while this
    /// is true.
    /// </summary>
    bool m_isParticleEffect = false;

    Transform m_TransformBallParticleRoot;

    void Awake()
    {
        // All four buttons share one handler, which tells them apart by the clicked GameObject.
        UIEventListener.Get(btnBuy).onClick = OnClickFunction;
        UIEventListener.Get(btnSelect).onClick = OnClickFunction;
        UIEventListener.Get(btnUnlockBuy).onClick = OnClickFunction;
        UIEventListener.Get(btnSpin).onClick = OnClickFunction;
    }

    void Update()
    {
        // 구매하지 않았고 구매했다면 상태 갱신을 한다.
        if (m_ballShopProductInfo != null && !m_isMyBall && EquipmentManager.Instance.IsMyBall(m_ballShopProductInfo.ballId))
        {
            // UpdateState stores the new ownership in m_isMyBall, so this refresh fires once, on
            // the change from not owned to owned, and not every frame after that.
            UpdateState();
        }

        // draggablepanel에 파티클 하이드 관련 버그가있어서 직접 처리
        if (m_isParticleEffect)
        {
            // The root's world position is checked against the panel's visible area every frame,
            // so the effect vanishes when the slot scrolls out of view and comes back when it
            // returns.
            ballParticleRoot.SetActive(draggablePanel.IsVisible(m_TransformBallParticleRoot.position));
        }
    }

    public void Play(BallShopProductInfo info)
    {
        m_ballShopProductInfo = info;

        var ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.ballId);
        texBallIcon.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));

        GameObject obj = DownloadAssetManager.Instance.GetAsset<GameObject>("Ball", AssetBundleDefine.BallIconEffectAssetBundleName(ballInfo.assetId));
        // The transform is cached before the branch because Update reads it whenever
        // m_isParticleEffect is true.
        m_TransformBallParticleRoot = ballParticleRoot.transform;
        if (obj != null)
        {
            m_isParticleEffect = true;
            var particleObj = (GameObject)Instantiate(obj);
            // The created effect is placed under the particle root, so toggling the root in Update
            // shows or hides it.
            Utility.SetParentSaveChildLocalTranform(m_TransformBallParticleRoot, particleObj.transform);
        }
        else
        {
            m_isParticleEffect = false;
            // With no effect asset the root stays hidden, and Update leaves it alone.
            ballParticleRoot.SetActive(false);
        }
        
        labelName.text = ballInfo.name;
        labelLockName.text = ballInfo.name;
        // The lock label is filled even for unlocked balls; UpdateState decides whether the lock
        // objects are shown.
        labelLockLevel.text = Localization.instance.Get("ShopBallSlot_LockLevel", info.buyLevel);
        labelDescription.text = ballInfo.description;

        UpdateState();
    }

    public void UpdateState()
    {
        // Until Play has stored a product there is nothing to show, so the slot is left as it is.
        if (m_ballShopProductInfo == null)
        {
            return;
        }
        bool isSpinItem = m_ballShopProductInfo.displayType == CommonDefine.ProductDisplayType.SpinItem;
        m_isMyBall = EquipmentManager.Instance.IsMyBall(m_ballShopProductInfo.ballId);
        bool isCurrentBall = (EquipmentManager.Instance.CurrentBallId == m_ballShopProductInfo.ballId);
        // An owned ball is never locked. Example: buyLevel 10, account level 7 and the ball not
        // owned give isLock true, so the unlock cost type and value below are used instead of the
        // buy ones.
        bool isLock = !m_isMyBall && (m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level);
        // A nonzero salePercentage marks a sale only while the ball is not owned.
        bool isSale = (!m_isMyBall && m_ballShopProductInfo.salePercentage != 0);
        bool isCash = isLock ? (m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash) : (m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
        int price = isLock ? m_ballShopProductInfo.unlockCostValue : m_ballShopProductInfo.buyCostValue;

        // Spin items get the spin button instead of buy or unlock-buy, and an owned ball shows
        // none of the three.
        btnSpin.SetActive(isSpinItem && !m_isMyBall);
        btnBuy.SetActive(!isSpinItem && !m_isMyBall && !isLock);
        btnUnlockBuy.SetActive(!isSpinItem && !m_isMyBall && isLock);

        // 세일중이고 구매를하지 않았다면 세일 표시
        buyButtonSaleObject.SetActive(!isSpinItem && isSale); 
        unlockBuyButtonSaleObject.SetActive(!isSpinItem && isSale); 

        // For an owned ball exactly one of btnSelect and inUse is active, depending on whether it
        // is the equipped ball.
        btnSelect.SetActive(m_isMyBall && !isCurrentBall);
        inUse.SetActive(m_isMyBall && isCurrentBall);
        spinObject.SetActive(isSpinItem && !m_isMyBall);

        foreach (var obj in lockObjects)
        {
            obj.SetActive(isLock);
        }

        foreach (var obj in unLockObjects)
        {
            obj.SetActive(!isLock);
        }

        // 뽑을수 없는 아이템이고 보유하지 않았다면
        // 가격을 보여주는 오브젝트들을 활성화한다.
        foreach (var obj in buyObjects)
        {
            obj.SetActive(!isSpinItem && !m_isMyBall);
        }

        // Spin items hide both currency icons. Otherwise isCash picks one, following the lock
        // state the same way price does.
        spriteCash.SetActive(!isSpinItem && isCash);
        spriteChip.SetActive(!isSpinItem && !isCash);

        // 라벨 기본 1줄에 글씨가 너무 많아지면 2줄로 올리기를 각각 처리한다.(한줄에 넘치면 보는게 굉장히 어색함)
        if (price >= bigNumber)
        {
            // Example: a price of 12,000,000 clears labelPrice and shows the formatted value on
            // labelPriceBig, while 9,500,000 does the reverse. Emptying the other label keeps an
            // old value from lingering after a refresh.
            labelPrice.text = string.Empty;
            labelPriceBig.text = Localization.instance.Get("Number",price);
        }
        else
        {
            labelPrice.text = Localization.instance.Get("Number", price);
            labelPriceBig.text = string.Empty;
        }

        // 세일상품 이면
        if(isSale)
        {
            // Only the button that matches the lock state gets the percentage text and the
            // flipping animation.
            if(isLock)
            {
                labelUnlockBuyButtonSalePercentage.text = Localization.instance.Get("Percent", m_ballShopProductInfo.salePercentage);
                animUnlockBuyButton.Play("SaleFlipping");
            }
            else
            {
                labelBuyButtonSalePercentage.text = Localization.instance.Get("Percent", m_ballShopProductInfo.salePercentage);
                animBuyButton.Play("SaleFlipping");
            }
        }
        // 일반상품이면
        else
        {
            // Both animations are stopped, so a sale that ended or a ball just bought no longer
            // flips.
            animBuyButton.Stop();
            animUnlockBuyButton.Stop();
        }
    }

    /// <summary>
    /// Picks the unlock or buy cost by level, as UpdateState does, and compares it with the balance
    /// of the matching currency. A price equal to the balance counts as affordable, so 500 chips
    /// buys a 500-chip ball.
    /// </summary>
    bool IsBuyPossible()
    {
        bool isLock = m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level;
        bool isCash = isLock ? (m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash) : (m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
        int price = isLock ? m_ballShopProductInfo.unlockCostValue : m_ballShopProductInfo.buyCostValue;

        if (isCash && price <= AccountManager.Instance.Cash)
        {
            return true;
        }
        if (!isCash && price <= AccountManager.Instance.Chip)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same level test as IsBuyPossible, so OpenShop sends the player to the shop for the
    /// currency the failed purchase needed.
    /// </summary>
    bool IsCashItem()
    {
        bool isLock = m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level;
        bool isCash = isLock ? (m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash) : (m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
        return isCash;
    }

    void OpenShop()
    {
        if (IsCashItem())
        {
            ShopUI.Instance.OpenCashShop();
        }
        else
        {
            ShopUI.Instance.OpenChipShop();
        }
    }

    void BuyEquipBall(bool isUnlock)
    {
        // Only the request is sent here; the slot reflects success later, when Update sees the
        // ball as owned.
        BKNetwork.Instance.BuyInGameEquipBallReq(m_ballShopProductInfo.ballId);
    }

    void SelectBall()
    {
        // The popup is closed right after the equip request without waiting for a reply; the tab's
        // Update refreshes the slots once the current ball id changes.
        BKNetwork.Instance.ChangeInGameEquipBallReq(AccountManager.Instance.PID, m_ballShopProductInfo.ballId);
        var pupup = NGUITools.FindInParents<UIPopupPanel>(gameObject);
        if (pupup != null)
        {
            pupup.Out();
        }
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnBuy)
        {
            // When the balance is short, the currency shop opens instead of a request being sent.
            if (IsBuyPossible())
            {
                BuyEquipBall(false);
            }
            else
            {
                OpenShop();
            }
        }
        else if (go == btnUnlockBuy)
        {
            if (IsBuyPossible())
            {
                BuyEquipBall(true);
            }
            else
            {
                OpenShop();
            }
        }
        else if (go == btnSelect)
        {
            SelectBall();
        }
        else if(go == btnSpin)
        {
        }
    }
}
