/*
 * One friend's profile button on a stage card. Play stores the friend and the stage and loads the
 * profile picture, which is a Facebook image fetched asynchronously or else the default texture. A
 * click checks the stage's grade range and the chip cost, then either explains the failure with a
 * popup or the shop and a sound, or starts a friend battle on that stage.
 */
using UnityEngine;

public class PanelStageSelectStageSlotFriendSlot : MonoBehaviour 
{
#region Inspector
	public UITexture texProfile;
	public GameObject btnFriend;
	public AudioClip cannotJoinAudioClip;
#endregion

#region Private
	private FriendInfo m_info;
	private int m_stageID;
#endregion

#region Behaviour
	void Awake()
	{
		// Assigned with = rather than +=, so this is the button's only click handler.
		UIEventListener.Get( btnFriend ).onClick = OnClickFunction;
	}
#endregion

#region Public
	public void Play( FriendInfo info, int stageID )
	{
		m_info = info;
		m_stageID = stageID;
		LoadProfile();
	}
#endregion

#region Private
	void LoadProfile()
	{
		if( m_info.isFacebookLogin )
		{
			// The texture arrives later through the callback, so the previous texture stays until
			// then.
			FacebookManager.Instance.GetUserProfileTexture( m_info.facebookId, GetUserProfileTextureCallback );
		}
		else
		{
			texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;
		}
	}

	void GetUserProfileTextureCallback( bool success, Texture2D texture )
	{
		// The null check covers a callback that arrives after the texture component has been
		// destroyed.
		if( success && texProfile != null )
		{
			texProfile.mainTexture = texture;
		}
	}
#endregion

#region UIEvent
	void OnClickFunction( GameObject go )
	{
		if( btnFriend == go )
		{
			// The stage is looked up again by ID at click time, so the check uses the current
			// grade and chips and not those at Play.
			StageInfo info = StageInfoManager.Instance.GetStageInfo( m_stageID );
			if( info.IsInGrade( AccountManager.Instance.CurrentUserGrade ) == false )
			{
				if( AccountManager.Instance.CurrentUserGrade > info.maxGrade )
				{
					PopupUI.Instance.OpenStageGradeErrorPopup( info.id );
				}
				else
				{
					PopupUI.Instance.OpenChipsNeeded( info.minGrade );
				}
				AudioManager.Instance.PlayAudioClip( cannotJoinAudioClip );
			}
			else if( info.IsPlayPossible( AccountManager.Instance.Chip ) == false )
			{
				ShopUI.Instance.OpenChipShop();
				AudioManager.Instance.PlayAudioClip( cannotJoinAudioClip );
			}
			else
			{
				// Sets up the friend battle, switches to PlayWithFriends, selects this stage and
				// then moves to the GameReady phase.
				PlayWithFriendManager.Instance.ReadyFriendBattle( m_info.uid, m_info.pid, m_info.name, m_info.facebookId, m_info.countryCode );
				GameManager.Instance.ChangeGameMode( CommonDefine.GameMode.PlayWithFriends );
				StageManager.Instance.SetStageIndex( m_stageID );
				PhaseManager.Instance.ChangePhase( CommonDefine.Phase.GameReady );
			}
		}
	}
#endregion
}
