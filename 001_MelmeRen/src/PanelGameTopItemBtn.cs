/*
 * One in-game item button on the top bar. Play marks the button usable or disabled from the owned
 * count and the cash, and shows the count. A click uses an owned item, or at zero toggles a buying
 * popup whose buy action spends cash or opens the cash shop. Use requests go through BKNetwork,
 * and PlayItem updates the button when an item use is reported.
 */
using UnityEngine;

public class PanelGameTopItemBtn : MonoBehaviourObject
{
	/// <summary>
	/// Counts with this many digits or more go to labelLongCount: 7 shows in labelCount, 150 shows
	/// in labelLongCount, and the other label is emptied.
	/// </summary>
	private const int longCount = 3;
	
	public bool					isInUseRollBall;

	public CommonDefine.InGameItem		itemType;
	
	public GameObject			countGroup;
	public UILabel				labelCount;
	public UILabel				labelLongCount;
	
	public GameObject			btnUse;
	public GameObject			btnDisable;

	public PanelGameTopPopupBuying		panelGameTopPopupBuying;

	// Awake
	private void Awake()
	{
		UIEventListener.Get(btnUse).onClick = OnClickFunction;
	}
	
	// Play
	public void Play()
	{
		int itemCount = AccountManager.Instance.GetInGameItemCount(itemType);
		
		if (IsUsePossible) {
			btnUse.SetActive(true);
			btnDisable.SetActive(false);

			if (countGroup != null) {
				countGroup.SetActive(true);
				
				string countString = itemCount.ToString();

				labelCount.text = countString.Length < longCount ? countString : string.Empty;
				labelLongCount.text = countString.Length >= longCount ? countString : string.Empty;
			}
		} else {
			if (countGroup != null) {
				countGroup.SetActive(false);
			}

			// A rewind button keeps its use button; its visibility is settled below instead.
			if (itemType != CommonDefine.InGameItem.Rewind) {
				btnUse.SetActive(false);
				btnDisable.SetActive(true);
			}
		}

		if (itemType == CommonDefine.InGameItem.Rewind) {
			// Shown only while fewer rewinds than the maximum have been used and the current frame
			// has reached RewindPossibleFrame; for example, a maximum of 1 with 1 used hides it.
			bool possible = BowlingGameSystem.Instance.RewindCount < ShardConfigInfo.Instance.RewindMaxCount && !(BowlingPlayerManager.Instance.CurrentPlayer.CurrentFrame < ShardConfigInfo.Instance.RewindPossibleFrame);
			SetActive(possible);
		}
	}
	
	// Stop
	public void Stop()
	{
		panelGameTopPopupBuying.Close();
	}
	
	// PlayItem
	public void PlayItem(CommonDefine.InGameItem item)
	{
		if (item == itemType) {
			if (item == CommonDefine.InGameItem.Rewind) {
				Stop();
				SetActive(false);
			} else {
				btnUse.SetActive(false);
				btnDisable.SetActive(true);
				
				int itemCount = AccountManager.Instance.GetInGameItemCount(itemType);
				string countString = itemCount.ToString();
				
				labelCount.text = countString.Length < longCount ? countString : string.Empty;
				labelLongCount.text = countString.Length >= longCount ? countString : string.Empty;
			}
		}
	}

	// RollBall
	public void RollBall()
	{
		// Stays visible only if it was already active, is flagged for use during a roll, and is
		// still usable.
		SetActive(_activeSelf && isInUseRollBall && IsUsePossible);
		panelGameTopPopupBuying.Close();
	}
	
	// UseItem
	private void UseItem()
	{
		int itemCount = AccountManager.Instance.GetInGameItemCount(itemType);

		if (itemCount == 0) {		// 구매 팝업
			// A second click while the popup is open closes it.
			if (panelGameTopPopupBuying.IsOpen) {
				panelGameTopPopupBuying.Close();
			} else {
				panelGameTopPopupBuying.Open(OnBuy);
			}
		} else {
			UseItem(false);
		}
	}
	
	// UseItem
	private void UseItem(bool isPurchase)
	{
		if (itemType == CommonDefine.InGameItem.Rewind) {
			BKNetwork.Instance.RollBackFrameReq();
		} else {
			BKNetwork.Instance.UseItem(itemType, isPurchase);
		}
	}
	
	// OnClickFunction
	private void OnClickFunction(GameObject go)
	{
		// UseItem
		if (go == btnUse) {
			UseItem();
		}
	}
	
	// OnBuy
	private void OnBuy()
	{
		// Rewind is priced from the config and other items from the shop; without enough cash, the
		// popup stays open and the cash shop opens.
		if (IsUseCashPossible) {
			UseItem(true);
			panelGameTopPopupBuying.Close();
		} else {
			ShopUI.Instance.OpenCashShop();
		}
	}

	private bool IsUsePossible {
		get {
			int itemCount = AccountManager.Instance.GetInGameItemCount(itemType);

			// Usable when at least one is owned or the cash covers one purchase at the shop price.
			return (itemCount > 0 || AccountManager.Instance.Cash >= ShopInfoManager.Instance.GetIngameItemProductInfoCost(itemType));
		}
	}
	
	private bool IsUseCashPossible {
		get {
			if (itemType == CommonDefine.InGameItem.Rewind) {
				return AccountManager.Instance.Cash >= ShardConfigInfo.Instance.RewindCostValue;
			} else {
				return AccountManager.Instance.Cash >= ShopInfoManager.Instance.GetIngameItemProductInfoCost(itemType);
			}
		}
	}
}
