/*
 * Fills up to four reward rows from the single-ranking top rewards. Each row shows the one icon
 * that matches its reward type and a localized amount, and then the panel takes its configured
 * local scale.
 */
using UnityEngine;
using MelmeRen;

public class PanelStageSelectStageSingleSlotInfo : MonoBehaviourObject 
{
#region Inspector
	public GameObject[] goChip;
	public GameObject[] goCash;
	public GameObject[] goTicket;
	public GameObject[] goItem;
	public UILabel[] labelAmount;

	/// <summary>
	/// Play applies this scale; the default x of 0 gives the panel zero width until something else
	/// rescales it.
	/// </summary>
	public Vector3 playLocalScale = new Vector3( 0.0f, 1.0f, 1.0f );
#endregion

#region Public
	public void Play()
	{
		RankingRewardInfo[] infos = RankManager.Instance.TopRewardInfos( RankingType.Single );
		// Rows stop at four however many infos come back, so each inspector array needs at least
		// min(infos.Length, 4) entries.
		for( int i = 0; i < infos.Length && i < 4; ++i )
		{
			UpdateRewardInfo( infos[ i ], i );
		}

		_transform.localScale = playLocalScale;
	}
#endregion

#region Private
	private void UpdateRewardInfo( RankingRewardInfo info, int idx )
	{
		// At most one icon per row is active; a reward type outside these four leaves the row's
		// icons all hidden.
		goChip[ idx ].SetActive( info.rewardType == RewardType.Chip );
		goCash[ idx ].SetActive( info.rewardType == RewardType.Cash );
		goTicket[ idx ].SetActive( info.rewardType == RewardType.Ticket );
		goItem[ idx ].SetActive( info.rewardType == RewardType.Item );
		labelAmount[ idx ].text = Localization.instance.Get( "NumberX", info.rewardValue );
	}
#endregion
}
