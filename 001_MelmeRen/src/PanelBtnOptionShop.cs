/*
 * Decorates the shop button while it is enabled. It shows either a sale marker or a count of
 * purchasable items, polled once per second, plus a countdown to the nearest limited-time offer.
 * Disabling stops both coroutines, and enabling starts them again.
 */
using UnityEngine;
using System.Collections;
using System;

public class PanelBtnOptionShop : MonoBehaviour
{
	private const float updateTime = 1f;

	public GameObject shopCountObject;
	public UILabel labelShopCount;
	public UILabel labelLimitedTime;

	public Animation timeAnimation;
	public string timeAnimationName;
	public string noTimeAnimationName;

	public GameObject shopSaleObject;

	/// <summary>
	/// The -1 start value makes the first poll write the label and the badge visibility.
	/// </summary>
	private int m_prevCount = -1;

	void OnEnable()
	{
		bool isSale = ShopManager.Instance.HasSaleItem();
		if( isSale )
		{
			shopSaleObject.SetActive( true );
			shopCountObject.SetActive( false );
		}
		else
		{
			shopSaleObject.SetActive( false );
			StartCoroutine( UpdateCount() );
		}

		TimeSpan ts;
		if (ShopManager.Instance.TryGetShortRemainTime(out ts))
			StartCoroutine( UpdateLimitedTime( ts ) );
		else
			timeAnimation.Play( noTimeAnimationName );
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator UpdateCount()
	{
		while( true )
		{
			int count = ShopManager.Instance.GetPossibleBuyCount();
			if( m_prevCount != count )
			{
				// The badge is shown only for a positive count, so zero hides it.
				shopCountObject.SetActive( count > 0 );
				labelShopCount.text = count.ToString();
				m_prevCount = count;
			}

			yield return new WaitForSeconds( updateTime );
		}
	}

	IEnumerator UpdateLimitedTime( TimeSpan ts )
	{
		timeAnimation.Play( timeAnimationName );
		// The end time is fixed once from the wall clock. For example, a ts of 90 minutes first
		// shows 0 days, 1 h, 30 m, 0 s and then follows real time down to zero, where the no-time
		// animation takes over.
		DateTime endTime = DateTime.Now + ts;
		while( true )
		{
			TimeSpan remain = endTime - DateTime.Now;

			if( remain.TotalSeconds <= 0 )
			{
				break;
			}

			labelLimitedTime.text = Localization.instance.Get( "BtnOption_Shop_RemainTime", remain.Days, remain.Hours, remain.Minutes, remain.Seconds );

			yield return new WaitForSeconds( updateTime );
		}

		timeAnimation.Play( noTimeAnimationName );
	}
}
