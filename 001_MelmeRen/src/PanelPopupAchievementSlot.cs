/*
 * Fills one achievement row. The icon stays hidden until its download succeeds, and large or small
 * title and description labels are picked by rendered width. The row shows either progress and
 * reward or a clear mark, depending on whether the achievement is cleared. The achievement list
 * calls Play once per slot, and the name set from the sort value orders rows in that list's sorted
 * grid.
 */
using UnityEngine;

public class PanelPopupAchievementSlot : MonoBehaviour
{
    /// <summary>
    /// Widest allowed rendered width for the large labels before the small ones are used instead.
    /// </summary>
    const int LabelMaxWidth = 290;
    
	public UITexture texIcon;
	public UILabel labelTitleLarge;
    public UILabel labelTitleSmall;
	public UILabel labelDescriptionLarge;
    public UILabel labelDescriptionSmall;

	public GameObject clearIcon;
	public UISprite spriteGauge;
    public UISprite spriteGaugeBg;
	public UILabel labelProgressInfo;
	
	public GameObject goBallReward;
	public UITexture texBallReward;
	
	public GameObject goItemReward;
	public UISprite spriteItemRewardIcon;
	public UILabel labelItemRewardInfo;

	public GameObject goItemRewardBack;

    public void Play(AchievementInfo info)
    {
		// 이미지는 처음에 보이지 않게 해두었다가 로드하고 여기서 설정할 때 보이게 함.
		// 제대로 로드가 되지 못한 경우에는 안보이게.
		texIcon.gameObject.SetActive(false);
		WWWManager.Instance.LoadWWWAsync(info.iconUrl, true, false, OnIconTextureCallback);
		UpdateTitleLabel(info.title);
		UpdateDescriptionLabel(info.description);
		UpdateProgress(info);
        // Negated sort value in three digits, e.g. 7 gives "-007".
        name = string.Format("{0:000}", -info.sort);
    }

	void UpdateTitleLabel(string title)
	{
        labelTitleLarge.gameObject.SetActive(true);
        labelTitleSmall.gameObject.SetActive(false);
        labelTitleLarge.text = title;

        // Rendered width is the label's relative size times its scale; e.g. 12 × 30 = 360 exceeds
        // 290 and switches to the small label.
        float totalWidth = labelTitleLarge.relativeSize.x * labelTitleLarge.transform.localScale.x;
        if(totalWidth > LabelMaxWidth)
        {
            labelTitleLarge.gameObject.SetActive(false);
            labelTitleSmall.gameObject.SetActive(true);
            labelTitleSmall.text = title;
        }
	}
		
	void UpdateDescriptionLabel(string description)
	{
        labelDescriptionLarge.gameObject.SetActive(true);
        labelDescriptionSmall.gameObject.SetActive(false);
        labelDescriptionLarge.text = description;

        // Same width test as the title: the large description shows first and is swapped for the
        // small one if it renders wider than LabelMaxWidth.
        float totalWidth = labelDescriptionLarge.relativeSize.x * labelDescriptionLarge.transform.localScale.x;
        if(totalWidth > LabelMaxWidth)
        {
            labelDescriptionLarge.gameObject.SetActive(false);
            labelDescriptionSmall.gameObject.SetActive(true);
            labelDescriptionSmall.text = description;
        }
	}
	
	void UpdateProgress(AchievementInfo info)
	{
		bool isClear = AchievementManager.Instance.IsClear(info.id);

        spriteGauge.gameObject.SetActive(isClear == false);
        spriteGaugeBg.gameObject.SetActive(isClear == false);
        labelProgressInfo.gameObject.SetActive(isClear == false);
		clearIcon.SetActive(isClear == true);
		
		// Reward icons show only for rewarding, uncleared achievements of the matching type, while
		// the reward background also shows for cleared ones.
		goBallReward.SetActive(info.canRecvReward == true && isClear == false && info.rewardType == CommonDefine.RewardCostType.Ball);
		goItemReward.SetActive(info.canRecvReward == true && isClear == false && (info.rewardType == CommonDefine.RewardCostType.Gold || info.rewardType == CommonDefine.RewardCostType.Chip || info.rewardType == CommonDefine.RewardCostType.Ticket));
		goItemRewardBack.SetActive(info.canRecvReward == true || isClear == true);
		
		if(!isClear)
		{
			int currentProgress = AchievementManager.Instance.GetCurrentProgress(info.id);
			if(info.isProgressType)
			{
				// E.g. progress 3 against a target of 10 fills 0.3 of the gauge and reads "3/10";
				// non-progress achievements show an empty gauge and "0/1" until cleared.
				spriteGauge.fillAmount = (float)currentProgress / (float)info.targetCount;
				labelProgressInfo.text = string.Format("{0}/{1}", CommonDefine.NumberToString(currentProgress), CommonDefine.NumberToString(info.targetCount));
			}
			else
			{
				spriteGauge.fillAmount = 0;
				labelProgressInfo.text = "0/1";
			}
			
			if(info.canRecvReward == true)
			{
				string rewardCostInfo = string.Format("x{0}", CommonDefine.NumberToString(info.rewardAmount));
				switch(info.rewardType)
				{
				case CommonDefine.RewardCostType.Gold:
				case CommonDefine.RewardCostType.Chip:
				case CommonDefine.RewardCostType.Ticket:
					// Gold, Chip and Ticket share one icon sprite, whose name comes from the
					// achievement data.
					spriteItemRewardIcon.spriteName = info.rewardIconSpriteName;
					labelItemRewardInfo.text = rewardCostInfo;
					break;
					
				case CommonDefine.RewardCostType.ConsumeItem:
					break;
					
				case CommonDefine.RewardCostType.Ball:
					BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.rewardItemId);
					if(ballInfo != null)
					{
						texBallReward.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
					}
					break;
				}

				// Resizes the icon sprite to its sprite's native size; it runs for every rewarding
				// type, Ball included.
				spriteItemRewardIcon.MakePixelPerfect();
			}
		}
	}

	void OnIconTextureCallback(WWWManager.WWWObject wwwObject)
	{
		if(texIcon != null)
		{
			if(WWWManager.IsSuccessWWWObject(wwwObject))
			{
				if(wwwObject.Texture != null)
				{
					texIcon.gameObject.SetActive(true);
					texIcon.mainTexture = wwwObject.Texture;
				}
			}
		}
	}
}
