/*
 * Draws one roulette wheel segment. It sets a green or red back by piece number parity, shows the
 * group for its reward type, and rotates itself into place around the wheel. SetReward is also
 * called on its own to refill existing pieces once the server answers.
 */
using UnityEngine;

public class PanelRoulettePiece : MonoBehaviour {
	const float Angle_deg = 36f;
	
	public GameObject goChip;
	public GameObject goBall;
	public GameObject goSizeup;
	public GameObject goTicket;
	public UILabel labelChip;
	public UITexture texBall;
	public UILabel labelSizeup;
	public UILabel labelTicket;

	public GameObject goGreenBack;
	public GameObject goRedBack;
	
	public void Play(MelmeRen.CReward reward, int pieceNumber) {
		// Even numbers are green and odd are red, so adjacent segments alternate.
		goGreenBack.SetActive(pieceNumber % 2 == 0);
		goRedBack.SetActive (!(pieceNumber % 2 == 0));

		SetReward(reward);
		
		// Each number turns 36 degrees further, for example piece 3 at 108. Rotate adds to the
		// current rotation, so Play expects a freshly made piece.
		gameObject.transform.Rotate(Vector3.back, Angle_deg * pieceNumber);
		// Names sort numerically, "000" to "009".
		gameObject.name = string.Format("{0:000}", pieceNumber);
	}

	public void SetReward (MelmeRen.CReward reward) {
		// Exactly one reward group is visible per type; an unmatched type hides all four.
		goChip.SetActive(reward.Type == MelmeRen.RewardType.Chip);
		goBall.SetActive(reward.Type == MelmeRen.RewardType.Ball);
		goSizeup.SetActive(reward.Type == MelmeRen.RewardType.Item);
		goTicket.SetActive(reward.Type == MelmeRen.RewardType.Ticket);
		
		switch (reward.Type) {
		case MelmeRen.RewardType.Chip:
			labelChip.text = Localization.instance.Get("Number", reward.Value);
			break;
		case MelmeRen.RewardType.Ball:
			BallInfo info = EquipmentInfoManager.Instance.GetBallInfo(reward.Key);
			
			// If the ball is unknown, the previous icon texture stays.
			if (info != null) {
				texBall.mainTexture = DownloadAssetManager.Instance.
					GetAsset<Texture> ("Ball", AssetBundleDefine.BallIconAssetBundleName(info.assetId));
			}
			break;
		case MelmeRen.RewardType.Item:
			labelSizeup.text = reward.Value.ToString();
			break;
		case MelmeRen.RewardType.Ticket:
			labelTicket.text = reward.Value.ToString();
			break;
		}
	}
}
