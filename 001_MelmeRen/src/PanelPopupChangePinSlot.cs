/*
 * Drives one pin entry in the pin list. Play stores the product, loads its icon and fills the name
 * and description. UpdateState derives owned, equipped, sale and currency flags and sets the
 * buttons, price labels and sale animation from them. There is no lock level, spin item or
 * particle effect here, so the buy cost fields are always used. Update runs UpdateState again once
 * the pin shows up as owned. A buy click sends a purchase request or opens the shop for the
 * missing currency, and a select click sends an equip request and closes the enclosing popup.
 */
using UnityEngine;

public class PanelPopupChangePinSlot : MonoBehaviour
{
    /// <summary>
    /// Prices of 10,000,000 or more use labelPriceBig, and smaller ones use labelPrice.
    /// </summary>
    public const int bigNumber = 10000000;

    public UIPanel draggablePanel;
    public UITexture texPinIcon;

    public UILabel labelName;
    public UILabel labelDescription;

    public GameObject spriteCash;
    public GameObject spriteChip;

    public UILabel labelPrice;
    public UILabel labelPriceBig;

    public GameObject[] buyObjects;

    public GameObject btnBuy;
    public GameObject btnSelect;
    public GameObject inUse;

    // sale
    public GameObject buyButtonSaleObject;
    public UILabel labelBuyButtonSalePercentage;
    public Animation animBuyButton;

    /// <summary>
    /// Ownership as of the last UpdateState, which Update compares with the live value.
    /// </summary>
    bool m_isMyPin;
    PinShopProductInfo m_pinShopProductInfo;
    
    void Awake()
    {
        UIEventListener.Get(btnBuy).onClick = OnClickFunction;
        UIEventListener.Get(btnSelect).onClick = OnClickFunction;
    }

    void Update()
    {
        // 구매하지 않았고 구매했다면 상태 갱신을 한다.
        if (m_pinShopProductInfo != null && !m_isMyPin && EquipmentManager.Instance.IsMyPin(m_pinShopProductInfo.pinId))
        {
            // Fires once, when the pin becomes owned: UpdateState sets m_isMyPin to true, and the
            // condition then fails.
            UpdateState();
        }
    }

    public void Play(PinShopProductInfo info)
    {
        m_pinShopProductInfo = info;

        var pinInfo = EquipmentInfoManager.Instance.GetPinInfo(info.pinId);
        texPinIcon.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Pin", AssetBundleDefine.PinIconAssetBundleName(pinInfo.assetId));

        labelName.text = pinInfo.name;
        labelDescription.text = pinInfo.description;

        UpdateState();
    }

    public void UpdateState()
    {
        if (m_pinShopProductInfo == null)
        {
            return;
        }
        m_isMyPin = EquipmentManager.Instance.IsMyPin(m_pinShopProductInfo.pinId);
        bool isCurrentPin = (EquipmentManager.Instance.CurrentPinId == m_pinShopProductInfo.pinId);
        // A sale shows only for an unowned pin with a nonzero salePercentage.
        bool isSale = (!m_isMyPin && m_pinShopProductInfo.salePercentage != 0);
        bool isCash = (m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
        int  price = m_pinShopProductInfo.buyCostValue;

        btnBuy.SetActive(!m_isMyPin);
        buyButtonSaleObject.SetActive(!m_isMyPin && isSale);

        // buy 관련 버튼 on/off
        btnSelect.SetActive(m_isMyPin && !isCurrentPin);
        inUse.SetActive(m_isMyPin && isCurrentPin);

        // 보유하지 않았다면
        // 가격을 보여주는 오브젝트들을 활성화한다.
        foreach (var obj in buyObjects)
        {
            obj.SetActive(!m_isMyPin);
        }

        // One currency icon is always active, chosen from buyCostType alone.
        spriteCash.SetActive(isCash);
        spriteChip.SetActive(!isCash);

        // 라벨 기본 1줄에 글씨가 너무 많아지면 2줄로 올리기를 각각 처리한다.(한줄에 넘치면 보는게 굉장히 어색함)
        if (price >= bigNumber)
        {
            // Example: 25,000,000 clears labelPrice and appears on labelPriceBig. The other label
            // is emptied so an earlier value cannot linger.
            labelPrice.text = string.Empty;
            labelPriceBig.text = Localization.instance.Get("Number", price);
        }
        else
        {
            labelPrice.text = Localization.instance.Get("Number", price);
            labelPriceBig.text = string.Empty;
        }

        // 세일상품 이면
        if (isSale)
        {
            labelBuyButtonSalePercentage.text = Localization.instance.Get("Percent", m_pinShopProductInfo.salePercentage);
            animBuyButton.Play("SaleFlipping");
        }
        // 일반상품이면
        else
        {
            // Stopping here ends the flip once the pin is bought or its sale is gone.
            animBuyButton.Stop();
        }
    }

    /// <summary>
    /// A price equal to the balance counts as affordable: a 3,000-chip pin can be bought with
    /// exactly 3,000 chips.
    /// </summary>
    bool IsBuyPossible()
    {
        bool isCash = (m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
        int price = m_pinShopProductInfo.buyCostValue;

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

    bool IsCashItem()
    {
        return m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash;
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

    void BuyEquipPin()
    {
        // Only the request is sent; the slot updates when Update later sees the pin as owned.
        BKNetwork.Instance.BuyInGameEquipPinReq(m_pinShopProductInfo.pinId);
    }

    void SelectPin()
    {
        // The popup closes at once after the equip request, without waiting for a reply.
        BKNetwork.Instance.ChangeInGameEquipPinReq(AccountManager.Instance.PID, m_pinShopProductInfo.pinId);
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
            if (IsBuyPossible())
            {
                BuyEquipPin();
            }
            else
            {
                OpenShop();
            }
        }
        else if (go == btnSelect)
        {
            SelectPin();
        }
    }
}
