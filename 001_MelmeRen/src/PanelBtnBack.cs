using UnityEngine;

// 뒤로가기 버튼을 표시해 주고, Back 했을 때 호출되는 Delegate 를 받아서 처리하는 패널입니다.
public class PanelBtnBack : UIPopupPanel
{
	public GameObject btnBack;

	public delegate void BackBtnClickDelegate();
	private BackBtnClickDelegate m_backBtnDelegate;

	private void Awake()
	{
		UIEventListener.Get( btnBack ).onClick += OnClickFunction;
	}

	/// <summary>
	/// Leaving the panel clears every registered back handler, so callers must add theirs again on
	/// each open.
	/// </summary>
	protected override void OnOut()
	{
		m_backBtnDelegate = null;
	}

	protected override void OnUpdate()
	{
		// 현재 팝업 또는 이 패널의 son popup 일 때는 뒤로가기가 먹지 않게 보호 처리 되다.
		if (UIPopupPanelManager.IsActiveInputDefence || !InputHelper.IsPressedBackButton || !IsFocus)
			return;

		Back();
	}

	private void Back()
	{
		if( m_backBtnDelegate != null )
		{
			m_backBtnDelegate();
		}
	}

	private void OnClickFunction( GameObject go )
	{
		Back();
	}

	/// <summary>
	/// Delegates combine, so adding the same handler twice runs it twice per back press.
	/// </summary>
	public void AddBackBtnClickDelegate( BackBtnClickDelegate clickDelegate )
	{
		m_backBtnDelegate += clickDelegate;
	}

	public void DeleteBackBtnClickDelegate( BackBtnClickDelegate clickDelegate )
	{
		m_backBtnDelegate -= clickDelegate;
	}
}
