/*
 * Shows the won roulette reward: it plays every result clip, shows the icon group for the reward
 * type, and composes the result text. The ball case looks up ball info to get both the icon and
 * the name. If that lookup fails, the icon and labelResult keep whatever they showed before.
 */
using UnityEngine;

public class PanelRouletteResultReward : MonoBehaviour {
	public GameObject goChip;
	public GameObject goBall;
	public GameObject goSizeup;
	public GameObject goTicket;
	public UILabel labelChip;
	public UITexture texBall;
	public UILabel labelSizeup;
	public UILabel labelTicket;
	public UILabel labelResult;

	public AudioClip[] resultAudioClips;

	public void Play(MelmeRen.CReward reward) {
		// All clips start together rather than in sequence.
		foreach (var clip in resultAudioClips) {
			AudioManager.Instance.PlayAudioClip(clip);
		}

		goChip.SetActive(reward.Type == MelmeRen.RewardType.Chip);
		goBall.SetActive(reward.Type == MelmeRen.RewardType.Ball);
		goSizeup.SetActive(reward.Type == MelmeRen.RewardType.Item);
		goTicket.SetActive(reward.Type == MelmeRen.RewardType.Ticket);

		switch (reward.Type) {
		case MelmeRen.RewardType.Chip:
				labelChip.text = Localization.instance.Get("Number", reward.Value);
				// The chip result text reuses the already formatted chip label, so both show the
				// same number format.
				labelResult.text = Localization.instance.Get("Roulette_RewardResult_Chip", labelChip.text);
			break;
		case MelmeRen.RewardType.Ball:
				BallInfo info = EquipmentInfoManager.Instance.GetBallInfo(reward.Key);
			
				// The result text is only set when the ball info exists.
				if (info != null) {
					texBall.mainTexture = DownloadAssetManager.Instance.
							GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(info.assetId));

					labelResult.text = Localization.instance.Get("Roulette_RewardResult_Ball", info.name);
				}
			break;
		case MelmeRen.RewardType.Item:
				labelSizeup.text = reward.Value.ToString();
				labelResult.text = Localization.instance.Get("Roulette_RewardResult_Item", reward.Value);
			break;
		case MelmeRen.RewardType.Ticket:
				labelTicket.text = reward.Value.ToString();
				labelResult.text = Localization.instance.Get("Roulette_RewardResult_Ticket", reward.Value);
			break;
		}
	}
}
