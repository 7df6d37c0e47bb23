/// <summary>
/// Holds one friend's Facebook id, display name, and whether they use this app.
/// </summary>
public class FacebookFriend 
{
	public string	facebookId;
	public string	name;
	public bool		isAppUser;
	
	public FacebookFriend(string _facebookId, string _name, bool _isAppUser)
	{
		facebookId	= _facebookId;
		name		= _name;
		isAppUser	= _isAppUser;
	}
}
