/*
 * Purchase popup for one in-game item. Open fills the name, description and price labels for
 * itemType, stores the buy callback and plays the open animation, and a click on btnBuy invokes
 * that callback. Close sets m_isClose and plays the close animation, and Update hides the object
 * once no animation is playing, so IsOpen already reads false while the panel is still closing.
 */
using UnityEngine;
using static CommonDefine.Message;
using MelmeRen;

public class PanelGameTopPopupBuying : MonoBehaviourObject
{
	public delegate void BuyDelegate();

	public GameObject btnBuy;
	public string openAnimation;
	public string closeAnimation;
	public Animation animationObject;
	
	public CommonDefine.InGameItem itemType;
	public UILabel labelItemName;
	public UILabel labelItemValue;
	public UILabel labelCash;

	// 내부 변수.
	bool m_isAwake;
	bool m_isClose;
	BuyDelegate m_buyDelegate;

	void Awake()
	{
		// m_isAwake keeps the click handler from being wired more than once.
		if (m_isAwake) return;

		if(animationObject == null)
		{
			animationObject = this.GetComponent<Animation>();
		}

		UIEventListener.Get(btnBuy).onClick = OnClickFunction;

		m_isAwake = true;
	}

	void Update()
	{
		// Update reads animationObject every frame, so Awake must have found or been given one.
		if(m_isClose && !animationObject.isPlaying)
		{
			m_isClose = false;
			this.SetActive(false);
		}
	}

	public void Open(BuyDelegate buyDelegate)
	{
		m_isClose = false;
		this.SetActive(true);
		PlayAnimation(openAnimation);

		m_buyDelegate = buyDelegate;

		labelItemName.text = Localization.instance.Get("GameTopPopupBuying_ItemName_" + itemType);
		labelItemValue.text = Localization.instance.Get("GameTopPopupBuying_ItemValue_" + itemType);
		
		// Rewind's price comes from the shard config; every other item's price comes from the
		// shop's product cost.
		if(itemType == CommonDefine.InGameItem.Rewind)
		{
			labelCash.text = ShardConfigInfo.Instance.RewindCostValue.ToString();
		}
		else
		{
			labelCash.text = ShopInfoManager.Instance.GetIngameItemProductInfoCost(itemType).ToString();
		}
	}

	public void Close()
	{
		if(IsOpen)
		{
			m_isClose = true;
			PlayAnimation(closeAnimation);
		}
	}

	void PlayAnimation(string anim)
	{
		// A null or empty clip name skips playback, so Close without a closeAnimation hides the
		// panel on the first Update where nothing is playing.
		if(!string.IsNullOrEmpty(anim))
		{
			animationObject.Play(anim);
		}
	}

	void OnClickFunction(GameObject go)
	{
		if(btnBuy == go)
		{
			if(m_buyDelegate != null)
			{
				m_buyDelegate();
			}
		}
	}

	public bool IsOpen
	{
		get
		{
			return _activeSelf && !m_isClose;
		}
	}
}
