using UnityEngine;

// Option 패널에 연동되는 수집 남은 시간 알림 위젯입니다.
public class PanelBtnOptionBtnCollectIn : MonoBehaviour
{
	public UILabel labelTime;

	private int m_lastTime = 0;

	// Update is called once per frame
	private void Update ()
	{
		// The remaining seconds are truncated to an int, so the label updates at most once per
		// whole second.
		int remainSec = (int) AccountManager.Instance.RemainCollectTime;
		if( m_lastTime != remainSec )
		{
			// For example, 3725 s gives 1 h 2 m 5 s.
			int h = remainSec / 3600;
			int m = ( remainSec % 3600 ) / 60;
			int s = remainSec % 60;

			labelTime.text = Localization.instance.Get("BtnOption_CollectIn_RemainTime", h, m, s );
			m_lastTime = remainSec;
		}
	}
}
