/*
 * Shows the player's cash and chip balances in the shop header and opens the cash or chip shop
 * when the matching button is clicked. The balances are polled in OnUpdate against cached values.
 * A cash change just rewrites the label. A chip change plays an up or down animation and counts
 * the label from the old value to the new one.
 */
using UnityEngine;

public class PanelShopT : UIPopupPanel
{
	public UILabel labelState;

	public UILabel labelCash;
	public UILabel labelChip;
	public GameObject btnCash;
	public GameObject btnChip;

	//-------------------------------------------------
	public Animation chipAnimationObject;
	public string upAnimationName;
	public string downAnimationName;
	public string idleAnimationName;
	
	/// <summary>
	/// Length in seconds of the label count from the old chip value to the new one.
	/// </summary>
	public float chipAnimTime = 1.616f;

	/// <summary>
	/// Both caches start at -1, so the first OnUpdate writes the cash label unless Cash is itself
	/// -1.
	/// </summary>
	private long m_lastCash = -1;
	private long m_lastChip = -1;

	void Awake()
	{
		UIEventListener.Get(btnCash).onClick = OnClickFunction;
		UIEventListener.Get(btnChip).onClick = OnClickFunction;
	}

	void OnDisable()
	{
		// Stops a chip count that is still running, so it does not carry on while the panel is
		// hidden.
		StopAllCoroutines();
	}

	protected override void OnIn(bool isFirstCall)
	{
		// 현재 칩 반영
		SetChipLabel(AccountManager.Instance.Chip);

		// Caching the current chip value here means opening the panel shows the balance directly
		// instead of animating it.
		m_lastChip = AccountManager.Instance.Chip;
		
		chipAnimationObject.Play(idleAnimationName);
	}

	protected override void OnUpdate()
	{
		// 캐시 변화 반영
		if(m_lastCash != AccountManager.Instance.Cash)
		{
			labelCash.text = Localization.instance.Get("Number", AccountManager.Instance.Cash);
			m_lastCash = AccountManager.Instance.Cash;
		}
		
		if(m_lastChip != AccountManager.Instance.Chip)
		{
			// For example, a change from 100 to 250 plays upAnimationName and counts the label
			// from 100 to 250.
			StartChipAnim(m_lastChip, AccountManager.Instance.Chip);
			m_lastChip = AccountManager.Instance.Chip;
		}
	}

	public void SetShopState(ShopUI.State state)
	{
		labelState.text = Localization.instance.Get("ShopT_" + state);
	}

	private void OnClickFunction(GameObject go)
	{
		if(go == btnCash)
		{
			ShopUI.Instance.OpenCashShop();
		}
		else if(go == btnChip)
		{
			ShopUI.Instance.OpenChipShop();
		}
	}

	//------------------------------------
	// private method
	//------------------------------
	private void SetChipLabel(long chip)
	{
		labelChip.text = Localization.instance.Get("Number", chip);
	}
	
	private void StartChipAnim(long start, long end)
	{
		// Stops any count still running, so two coroutines never write labelChip at once.
		StopAllCoroutines();
		
		// An unchanged or rising value plays the up clip. Idle is queued to follow whichever clip
		// plays.
		chipAnimationObject.Play( (start <= end) ? upAnimationName : downAnimationName);
		chipAnimationObject.PlayQueued(idleAnimationName);
		
		StartCoroutine(UIUtility.ChipLabelAnim(labelChip, 0, chipAnimTime, start, end, true));
	}
}
