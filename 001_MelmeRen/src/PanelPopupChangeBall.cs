/*
 * Hosts the ball and pin tabs of the change-ball popup along with the player's chip and cash
 * totals. The ball tab is selected only on the first opening, so later openings keep the last tab.
 * OnUpdate polls the account each frame and rewrites the labels only when a value changed.
 */
using UnityEngine;

public class PanelPopupChangeBall : UIPopupPanel
{
    public enum Tap
	{
		Ball,
		Pin,
	}

	public PanelPopupChangeBallTapBall panelPopupChangeBallTapBall;
	public PanelPopupChangeBallTapPin panelPopupChangeBallTapPin;

	public UILabel labelChip;
	public UILabel labelCash;

	public UICheckbox btnBall;
	public UICheckbox btnPin;
	
	/// <summary>
	/// Values last written to the labels; UpdateChipCash stores them and OnUpdate compares against
	/// them.
	/// </summary>
	long m_lastChip;
	long m_lastCash;

	void Awake()
	{
		UIEventListener.Get(btnBall.gameObject).onClick = OnClickFunction;
		UIEventListener.Get(btnPin.gameObject).onClick = OnClickFunction;
		UIEventListener.Get(gameObject).onClick = go => Out();	// the scene's close: a touch on the panel
	}
	
	protected override void OnIn(bool isFirstCall)
	{
		if(isFirstCall == true)
		{
			SetTap(Tap.Ball);
		}
		
		UpdateChipCash();
	}

	protected override void OnUpdate()
	{
		if(m_lastChip != AccountManager.Instance.Chip
		   || m_lastCash != AccountManager.Instance.Cash)
		{
			UpdateChipCash();
		}
	}

	public void SetTap(Tap tap)
	{
		// Exactly one tab panel and its checkbox are turned on for the given tab.
		panelPopupChangeBallTapBall.SetActive(tap == Tap.Ball);
		panelPopupChangeBallTapPin.SetActive(tap == Tap.Pin);
		btnBall.isChecked = (tap == Tap.Ball);
		btnPin.isChecked = (tap == Tap.Pin);
	}
	
	void UpdateChipCash()
	{
        labelChip.text = Localization.instance.Get("Number", AccountManager.Instance.Chip);
        labelCash.text = Localization.instance.Get("Number", AccountManager.Instance.Cash);

		m_lastChip = AccountManager.Instance.Chip;
		m_lastCash = AccountManager.Instance.Cash;
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnBall.gameObject)
		{
			SetTap(Tap.Ball);
		}
		else if(go == btnPin.gameObject)
		{
			SetTap(Tap.Pin);
		}
	}
}
