using UnityEngine;

// Pause 버튼을 눌렀을 때 일시정지 팝업이 출력되도록 하는 버튼입니다.
public class PanelBtn : UIPopupPanel
{
	public GameObject btnBack;

	public delegate void PauseBtnClickDelegate();
	private PauseBtnClickDelegate m_pauseBtnDelegate;

	private void Awake()
	{
		// The listener is added with +=, so Awake must run only once per object to avoid double
		// calls.
		UIEventListener.Get( btnBack ).onClick += OnClickFunction;
	}

	private void OnClickFunction( GameObject go )
	{
		if( go == btnBack )
		{
			// If the delegate is unset, a click does nothing.
			if( m_pauseBtnDelegate != null )
			{
				m_pauseBtnDelegate();
			}
		}
	}

	/// <summary>
	/// 일시정지 버튼이 클릭됐을 때 처리될 델리게이트를 설정합니다.
	/// </summary>
	public void SetPauseBtnClickDelegate( PauseBtnClickDelegate pauseBtnClick )
	{
		m_pauseBtnDelegate = pauseBtnClick;
	}
}
