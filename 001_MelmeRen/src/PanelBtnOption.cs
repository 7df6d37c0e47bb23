/*
 * A top-bar button panel that sends clicks to the option, achievement, shop and reward-center
 * screens. When its back button is shown, both that button and the hardware back key call one
 * assigned back delegate. PlayBackButton and StopBackButton swap which of the option and back
 * buttons is visible.
 */
using UnityEngine;

public class PanelBtnOption : UIPopupPanel
{
	public GameObject btnOption;
	public GameObject btnBack;
	public GameObject btnAchievement;
	public GameObject btnFreeChips;
	public GameObject btnShop;

	public delegate void BackDelegate();
	private BackDelegate m_backDelegate;

	protected override void OnIn(bool isFirstCall)
	{
		// 한번만 Attach 한다.
		if (isFirstCall)
		{
			// Handlers are assigned with "=" on the first In only, so they replace any earlier
			// onClick instead of stacking on each entry.
			UIEventListener.Get( btnOption ).onClick = OnClickFunction;
			UIEventListener.Get( btnBack ).onClick = OnClickFunction;
			UIEventListener.Get( btnAchievement ).onClick = OnClickFunction;
			UIEventListener.Get( btnShop ).onClick = OnClickFunction;
			UIEventListener.Get( btnFreeChips ).onClick = OnClickFunction;
		}
	}
	
	protected override void OnUpdate()
	{
		// 뒤로가기 갱신...
		if (btnBack.activeSelf && !UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton && IsFocus) {
			if ( m_backDelegate != null )
				m_backDelegate();
		}
	}

	public void PlayBackButton()
	{
		btnOption.SetActive( false );
		btnBack.SetActive( true );
	}

	public void StopBackButton()
	{
		btnOption.SetActive( true );
		btnBack.SetActive( false );
	}

	private void OnClickFunction( GameObject go )
	{
		if( go == btnBack )
		{
			if( m_backDelegate != null )
			{
				m_backDelegate();
			}
		}
		else if( go == btnOption )
		{
			OptionManager.Instance.OpenUI();
		}
		else if( go == btnAchievement )
		{
			AchievementUI.Instance.OepnAchievementListUI();
		}
		else if( go == btnShop )
		{
			ShopUI.Instance.OpenShop();
		}
		else if( go == btnFreeChips )
		{
			PopupUI.Instance.OpenRewardCenter();
		}
	}

	public BackDelegate Back
	{
		set	{ m_backDelegate = value;	}
	}
}
