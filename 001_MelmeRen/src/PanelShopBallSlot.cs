/*
 * Drives one ball product card in the shop. Play loads the ball's icon and optional particle
 * effect and fills the text. UpdateState then derives the buttons, price and sale display from
 * ownership, the equipped ball, account level and product data; it is public and does nothing
 * before Play. Clicks buy or unlock when the account can pay and otherwise open the matching
 * currency shop; they can also equip an owned ball or leave for the roulette minigame. Server
 * callbacks update account and equipment state and notify ShopManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelShopBallSlot : MonoBehaviour {
	/// <summary>
	/// Prices at or above this value go to the large price label instead of the normal one.
	/// </summary>
	public const int bigNumber = 10000000;
	public UIPanel	 draggablePanel;
	
	public UITexture texBallIcon;
	public GameObject ballParticleRoot;
	
	public UILabel labelName;
	public UILabel labelLockName;
	public UILabel labelDescription;
	public GameObject spriteCash;
	public GameObject spriteChip;
	public UILabel labelPrice;
	public UILabel labelPriceBig;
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
	
	public GameObject buyButtonSaleObject;
	public GameObject unlockBuyButtonSaleObject;
	
	public UILabel labelBuyButtonSalePercentage;
	public UILabel labelUnlockBuyButtonSalePercentage;
	
	public Animation animBuyButton;
	public Animation animUnlockBuyButton;
	
	/// <summary>
	/// True only when Play found an effect prefab, which also ensures the cached root transform is
	/// set before Update uses it.
	/// </summary>
	private bool m_isParticleEffect;
	private BallShopProductInfo m_ballShopProductInfo;
	
	private Transform m_TransformBallParticleRoot;
	
	void Awake()
	{
		UIEventListener.Get(btnBuy).onClick = OnClickFunction;
		UIEventListener.Get(btnSelect).onClick = OnClickFunction;
		UIEventListener.Get(btnUnlockBuy).onClick = OnClickFunction;
		UIEventListener.Get(btnSpin).onClick = OnClickFunction;
	}
	
	void Update()
	{
		// The effect is hidden whenever its root position falls outside the draggable panel's
		// visible area.
		if (m_isParticleEffect) {
			ballParticleRoot.SetActive(draggablePanel.IsVisible(m_TransformBallParticleRoot.position));
		}
	}
	
	public void Play(BallShopProductInfo info)
	{
		m_ballShopProductInfo = info;
		
		BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.ballId);
		
		// 기본 정보
		texBallIcon.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
		GameObject effectPrefab = DownloadAssetManager.Instance.GetAsset<GameObject>("Ball", AssetBundleDefine.BallIconEffectAssetBundleName(ballInfo.assetId));
		
		m_TransformBallParticleRoot = ballParticleRoot.transform;
		
		if (effectPrefab != null) {
			m_isParticleEffect = true;
			
			GameObject instGo = (GameObject)Object.Instantiate(effectPrefab);
			Utility.SetParentSaveChildLocalTranform(m_TransformBallParticleRoot, instGo.transform);
		} else {
			m_isParticleEffect = false;
			ballParticleRoot.SetActive(false);
		}
		
		labelName.text = ballInfo.name;
		labelLockName.text = ballInfo.name;
		labelLockLevel.text = Localization.instance.Get("ShopBallSlot_LockLevel", info.buyLevel);
		labelDescription.text = ballInfo.description;
		
		UpdateState();
	}
	
	public void UpdateState()
	{
		if (m_ballShopProductInfo == null) {
			return;
		}
			
		bool isSpin = m_ballShopProductInfo.displayType == CommonDefine.ProductDisplayType.SpinItem;
		bool isMine = EquipmentManager.Instance.IsMyBall(m_ballShopProductInfo.ballId);
		bool isCurrent = EquipmentManager.Instance.CurrentBallId == m_ballShopProductInfo.ballId;
		// A product is locked only if it is not owned and its buy level exceeds the account level:
		// buyLevel 10 at level 7 is locked and priced with the unlock cost, at level 10 it is not.
		bool isLockable = !isMine && m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level;
		bool isSaleable = !isMine && m_ballShopProductInfo.salePercentage != 0;

		bool isCash = isLockable ? m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash : m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash;
		int value = isLockable ? m_ballShopProductInfo.unlockCostValue : m_ballShopProductInfo.buyCostValue;
		
		// Spin items show only the spin button and spin object until owned; owned balls show
		// Select, or In Use when equipped.
		btnSpin.SetActive(isSpin && !isMine);
		btnBuy.SetActive(!isSpin && !isMine && !isLockable);
		btnUnlockBuy.SetActive(!isSpin && !isMine && isLockable);
		
		buyButtonSaleObject.SetActive(!isSpin && isSaleable);
		unlockBuyButtonSaleObject.SetActive(!isSpin && isSaleable);
		
		btnSelect.SetActive(isMine && !isCurrent);
		inUse.SetActive(isMine && isCurrent);
		spinObject.SetActive(isSpin && !isMine);
		
		foreach (GameObject go in lockObjects) {
			go.SetActive(isLockable);
		}
		
		foreach (GameObject go in unLockObjects) {
			go.SetActive(!isLockable);
		}
		
		foreach (GameObject go in buyObjects) {
			go.SetActive(!isSpin && !isMine);
		}
		
		spriteCash.SetActive(!isSpin && isCash);
		spriteChip.SetActive(!isSpin && (!isCash));
		
		// A price of 9,999,999 uses labelPrice and 10,000,000 uses labelPriceBig; the other label
		// is cleared.
		if (value >= bigNumber) {
			labelPrice.text = string.Empty;
			labelPriceBig.text = Localization.instance.Get("Number", value);
		} else {
			labelPrice.text = Localization.instance.Get("Number", value);
			labelPriceBig.text = string.Empty;
		}
		
		///< 할인율
		if (isSaleable) {
			if (isLockable) {
				labelUnlockBuyButtonSalePercentage.text = Localization.instance.Get("Percent", m_ballShopProductInfo.salePercentage);
				animUnlockBuyButton.Play("SaleFlipping");
			} else {
				labelBuyButtonSalePercentage.text = Localization.instance.Get("Percent", m_ballShopProductInfo.salePercentage);
				animBuyButton.Play("SaleFlipping");
			}
		} else {
			animBuyButton.Stop();
			animUnlockBuyButton.Stop();
		}
	}
	
	/// <summary>
	/// Repeats the lock and cost choice of UpdateState without the ownership check and compares the
	/// cost with the matching balance, so an unlock cost of 500 chips is affordable with exactly
	/// 500 chips.
	/// </summary>
	private bool IsBuyPossible ()
	{
		bool isLockable = m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level;
		
		bool isCash = isLockable ?
			m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash :
			m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash;
			
		int value = isLockable ?
			m_ballShopProductInfo.unlockCostValue : m_ballShopProductInfo.buyCostValue;
		
		if (isCash && value <= AccountManager.Instance.Cash) {
			return true;	
		}
		
		if (!isCash && value <= AccountManager.Instance.Chip) {
			return true;
		}
		
		return false;
	}

	private bool IsCashItem ()
	{
		bool isLockable = m_ballShopProductInfo.buyLevel > AccountManager.Instance.Level;
		
		bool isCash = isLockable ?
			m_ballShopProductInfo.unlockCostType == CommonDefine.CostType.Cash :
			m_ballShopProductInfo.buyCostType == CommonDefine.CostType.Cash;
		
		return isCash;
	}
	
	private void OpenShop ()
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
	
	private void BuyEquipBall (bool isUnlock)
	{
		// The purchasing popup stays open until BuyEquipBallCallback closes it, on success or
		// failure.
		ShopUI.Instance.OpenPurchasingPopup();
		BKApi.Instance.BuyEquipBall(AccountManager.Instance.UID, m_ballShopProductInfo.codeName, isUnlock, BuyEquipBallCallback);
	}
	
	void OnClickFunction (GameObject go)
	{
		// Buy and unlock share the affordability check and differ only in the unlock flag sent to
		// the server.
		if (go == btnBuy) {
			// 구매
			if (IsBuyPossible()) {
				BuyEquipBall(false);
			} else {
				OpenShop();
			}
		} else if (go == btnUnlockBuy) {
			// 잠금 해제
			if (IsBuyPossible()) {
				BuyEquipBall(true);
			} else {
				OpenShop();
			}
		} else if (go == btnSelect) {
			// 장착
			BKApi.Instance.EquipBall(AccountManager.Instance.UID, m_ballShopProductInfo.ballId, EquipBallCallback);
		} else if (go == btnSpin) {
			ShopUI.Instance.CloseAll();
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MinigameRullet);
		}
	}
	
	private void BuyEquipBallCallback (bool isSuccess, int errorCode, string responseData)
	{
		ShopUI.Instance.ClosePurchasingPopup();
		
		// Only error code 23 leads to the currency shop; other failures just return after the
		// popup closes.
		if (!isSuccess) {
			if (errorCode == 23) {
				OpenShop();
			}
			return;
		}

		// Balances change only for keys present in the response; the ball is still added locally
		// and ShopManager notified.
		Dictionary<string, object> resultData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(responseData);

		// 보유 캐쉬
		if (resultData.ContainsKey("a12")){
			long retVal = System.Convert.ToInt64(resultData["a12"]);
			AccountManager.Instance.SetCash(retVal);
		}
		
		// 보유 칩
		if (resultData.ContainsKey("a13")){
			long retVal = System.Convert.ToInt64(resultData["a13"]);
			AccountManager.Instance.SetChip(retVal);
		}
		
		EquipmentManager.Instance.AddBall(m_ballShopProductInfo.ballId);
		
		ShopManager.Instance.PurchasedBall();
	}
	
	private void EquipBallCallback (bool isSuccess, int errorCode, string responseData)
	{
		// A failed equip shows the purchase error popup and changes nothing.
		if (!isSuccess) {
			PopupUI.Instance.OpenPurchaseError(null);
			return;
		}
		
		Dictionary<string, object> decoded = (Dictionary<string, object>)MiniJSON.Json.Deserialize(responseData);
		
		// The equipped ball changes to the id the server returns, when present, before ShopManager
		// is notified.
		if (decoded.ContainsKey("d01")){
			int retVal = System.Convert.ToInt32(decoded["d01"]);
			
			EquipmentManager.Instance.ChangeBall(retVal);
		}
		
		ShopManager.Instance.EquipBall();
	}
}
