/*
 * Shows one, two or three newly unlocked shop balls, with a separate layout object for each count.
 * SetBallShopProductInfoList must be called before the panel opens. Without a list, or with any
 * other count, OnIn closes the popup. The shop button closes this popup and opens the ball shop.
 */
using UnityEngine;

public class PanelPopupBallUnlocked : UIPopupPanel 
{
	public GameObject goBall1;
	public GameObject goBall2;
	public GameObject goBall3;
	
	public UITexture texBall1_1;
	
	public UITexture texBall2_1;
	public UITexture texBall2_2;
	
	public UITexture texBall3_1;
	public UITexture texBall3_2;
	public UITexture texBall3_3;
	
	public GameObject btnGoShop;

    BallShopProductInfo[] m_infos;

	protected override void OnIn(bool isFirstCall)
	{
		// Handlers are attached on the first opening only, and later openings reuse them.
		if(isFirstCall)
		{
			UIEventListener.Get(btnGoShop).onClick = OnClickFunction;
			UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
		}
		
		if(m_infos == null)
		{
			Out();
			return;
		}

		if(m_infos.Length == 0)
		{
			Out();
		}
		
		switch(m_infos.Length)
		{
		case 1:
			goBall1.SetActive(true);
			goBall2.SetActive(false);
			goBall3.SetActive(false);
			
			texBall1_1.mainTexture = GetBallIconTexture(m_infos[0]);
			break;
			
		case 2:
			goBall1.SetActive(false);
			goBall2.SetActive(true);
			goBall3.SetActive(false);
			
			texBall2_1.mainTexture = GetBallIconTexture(m_infos[0]);
			texBall2_2.mainTexture = GetBallIconTexture(m_infos[1]);
			break;
			
		case 3:
			goBall1.SetActive(false);
			goBall2.SetActive(false);
			goBall3.SetActive(true);
			
			texBall3_1.mainTexture = GetBallIconTexture(m_infos[0]);
			texBall3_2.mainTexture = GetBallIconTexture(m_infos[1]);
			texBall3_3.mainTexture = GetBallIconTexture(m_infos[2]);
			break;

		default:
			Out();
			break;
		}
	}
	
	public void SetBallShopProductInfoList(BallShopProductInfo[] infos)
	{
        m_infos = infos;
	}
	
	Texture GetBallIconTexture(BallShopProductInfo info)
	{
        // An unknown ball id yields null, which clears that texture.
        BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.ballId);
        if(ballInfo == null) {
            return null;
        }

        return DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
	}
	
	void OnClickFunction(GameObject go)
	{
		if(go == btnGoShop)
		{
			// The popup is closed with OutNow before the ball shop is opened.
			OutNow();
			ShopUI.Instance.OpenBallShop();
		}
	}
}
