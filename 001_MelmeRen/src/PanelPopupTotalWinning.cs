/*
 * Shows the last slot-machine total winning and the Facebook feed reward, and posts a feed story
 * when the share button is pressed. OnIn fills the labels from SlotMachineInfoManager and wires
 * the button. A click either starts Facebook login or posts a feed whose name and description
 * depend on LastResultType. A successful post is reported to the server through BKNetwork and
 * closes the popup.
 */
using UnityEngine;

public class PanelPopupTotalWinning : UIPopupPanel
{
	public UILabel labelHead;
	public UILabel labelInfo;
	public UILabel labelTotalWinning;
	public UILabel labelShareReward;
	public GameObject btnShare;
	
	protected override void OnIn (bool isFirstCall)
	{
		int totalWinning = SlotMachineInfoManager.Instance.LastTotalWinning;
		labelHead.text = Localization.instance.Get("PopupTotalWinning_Head");
		labelInfo.text = Localization.instance.Get("PopupTotalWinning_Info", totalWinning);
		labelTotalWinning.text = Localization.instance.Get("Number", totalWinning);
		
		// The reward label is updated only when a FacebookFeedMsg reward exists; otherwise it
		// keeps whatever text it already had.
		AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg);
		if (rewardInfo != null)
		{
			labelShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
		
		// Assigning onClick, rather than adding to it, means each entry replaces the handler
		// instead of stacking another one.
		UIEventListener.Get(btnShare).onClick = OnClickFunction;
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnShare)
		{
			if (AccountManager.Instance.IsFacebookLogin)
			{
				string link = Localization.instance.Get("SNSFeed_LinkURL");
				string name = string.Empty;
				string description = string.Empty;
				string pictureUrl = string.Empty;
				string fbId = AccountManager.Instance.FacebookID;
				
				// Only BigWin and MegaWin set these texts; any other result type posts the feed
				// with an empty name, description and picture URL.
				switch (SlotMachineInfoManager.Instance.LastResultType)
				{
				case CommonDefine.SlotMachineResultType.BigWin:
					name = Localization.instance.Get("SNSFeed_LinkName_SlotMachineBigWin");
					description = Localization.instance.Get("SNSFeed_Description_SlotMachineBigWin", SlotMachineInfoManager.Instance.LastTotalWinning);
					pictureUrl = Localization.instance.Get("SNSFeed_PictureUrl");
					break;
				case CommonDefine.SlotMachineResultType.MegaWin:
					name = Localization.instance.Get("SNSFeed_LinkName_SlotMachineMegaWin");
					description = Localization.instance.Get("SNSFeed_Description_SlotMachineMegaWin", SlotMachineInfoManager.Instance.LastTotalWinning);
					pictureUrl = Localization.instance.Get("SNSFeed_PictureUrl");
					break;
				}
				
				FacebookManager.Instance.Feed(link, name, description, pictureUrl, fbId, OnFacebookFeedComplete);
			}
			else
			{
				// When not logged in, the click only starts login, and the user must press share
				// again to post.
				FacebookManager.Instance.Login(null);
			}
		}
	}
	
	void OnFacebookFeedComplete(bool success)
	{
		// A failed or cancelled feed leaves the popup open so the user can retry.
		if (success)
		{
			BKNetwork.Instance.NotifyFacebookFeedMsg();
			Out();
		}
	}
}
