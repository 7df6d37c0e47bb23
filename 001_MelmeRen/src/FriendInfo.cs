/*
 * Holds one game friend's account data and fills in a display name, either from the Facebook
 * app-friend list, from an asynchronous name lookup, or from the uid when there is no Facebook id.
 * isUpdatedName turns true once the name is final.
 */
using System;
using UnityEngine;

public class FriendInfo
{
	public string	uid;
	public int		pid;
	public string	name;
	public CommonDefine.FriendType friendType;
	public bool		isFacebookLogin;
	public string	facebookId;
	public string	countryCode;
	public bool		isAccept;
	public bool		isBlocked;
	public bool 	isOnline;
	public bool		isUpdatedName;
	public DateTime	lastLoginTime;
	
	public FriendInfo (string _uid, int _pid, CommonDefine.FriendType _friendType, string _facebookId, string _countryCode, bool _isAccept, bool _isBlocked, DateTime _lastLoginTime)
	{
		uid = _uid;
		pid = _pid;
		friendType = _friendType;
		// An empty or null Facebook id means the friend is treated as not logged in through
		// Facebook.
		isFacebookLogin = !string.IsNullOrEmpty (_facebookId);
		facebookId = _facebookId;
		countryCode = _countryCode;
		isAccept = _isAccept;
		isBlocked = _isBlocked;
		lastLoginTime = _lastLoginTime;
		isOnline = false;
		isUpdatedName = false;
		UpdateName ();
	}
	
	private void UpdateName ()
	{
		if (isFacebookLogin) {
			FacebookFriend info = FacebookManager.Instance.GetAppFriendInfo (facebookId);
			if (info == null) {
				// The name stays unset until the queued lookup finishes; on failure the callback
				// uses the uid.
				FacebookManager.Instance.GetUserName (facebookId, GetUserNameCompleteDelegate);
			} else {
				name = info.name;
				isUpdatedName = true;
			}
		} else {
			name = uid;
			isUpdatedName = true;
		}
	}
	
	private void GetUserNameCompleteDelegate (bool success, string _name)
	{
		if (success) {
			name = _name;
		} else {
			name = uid;
		}
		
		isUpdatedName = true;
	}
}
