using System.Collections.Generic;

/// <summary>
/// The friend list the game server keeps for this account: accepted friends and requests made to
/// me (isAccept false). BKNetwork fills it from the server's replies and pushes; the friend
/// requests I sent are remembered here only, by PID.
/// </summary>
public class FriendManager
{
	private List<FriendInfo>					m_listFriendInfo			= new List<FriendInfo>();
	private List<int>							m_listInvitedPID			= new List<int>();
	private Dictionary<int, List<string>>		m_dictStageUser				= new Dictionary<int, List<string>>();
	private bool								m_isUpdateFriendComplete	= false;

	private static FriendManager s_instance = null;
	public static FriendManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new FriendManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// Asks the game server for the list again; it is complete when SetFriendInfos gets the reply.
	/// </summary>
	public void UpdateFriendInfo()
	{
		m_isUpdateFriendComplete = false;
		BKNetwork.Instance.RequestFriendList();
	}

	public void SetFriendInfos(List<FriendInfo> infos)
	{
		m_listFriendInfo = infos;
		m_isUpdateFriendComplete = true;
	}

	/// <summary>
	/// A request made to me, or my request accepted: replaces the entry of the same uid.
	/// </summary>
	public void AddFriendInfo(FriendInfo info)
	{
		RemoveFriendInfo(info.uid);
		m_listFriendInfo.Add(info);
	}

	public void RemoveFriendInfo(string uid)
	{
		m_listFriendInfo.RemoveAll(info => info.uid == uid);
	}

	public FriendInfo GetFriendInfo(string uid)
	{
		return m_listFriendInfo.Find(info => info.uid == uid);
	}

	/// <summary>
	/// The uids of online friends playing each stage, as the server last told.
	/// </summary>
	public void SetStageUsers(Dictionary<int, List<string>> stageUsers)
	{
		m_dictStageUser = stageUsers;
	}

	public List<string> GetStageUser(int stageId)
	{
		List<string> listUser;
		return m_dictStageUser.TryGetValue(stageId, out listUser) ? listUser : new List<string>();
	}

	public int GetOnlineFriendCount()
	{
		return m_listFriendInfo.FindAll(info => info.isAccept && info.isOnline && !info.isBlocked).Count;
	}

	public bool IsFriend(int pid)
	{
		return m_listFriendInfo.Exists(info => info.isAccept && info.pid == pid);
	}

	/// <summary>
	/// Marks a player I sent a friend request to, so the add button is not offered again.
	/// </summary>
	public void InvitedFriend(int pid)
	{
		if (!m_listInvitedPID.Contains(pid))
		{
			m_listInvitedPID.Add(pid);
		}
	}

	public bool IsInvited(int pid)
	{
		return m_listInvitedPID.Contains(pid);
	}

	public List<FriendInfo> FriendInfos				{ get { return m_listFriendInfo; } }
	public bool IsUpdateFriendComplete				{ get { return m_isUpdateFriendComplete; } }
}
