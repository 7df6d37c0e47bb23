/// <summary>
/// The client's version: the web protocol version sent with the version check, and the text the
/// settings and title screens show.
/// </summary>
public static class ClientVersion
{
	public const int	WebServerVersion	= 1;
	public const string	ClientVersionText	= "1.0.0";
}
