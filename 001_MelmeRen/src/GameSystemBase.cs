/// <summary>
/// Base of the game system singleton: the last one made is the instance.
/// </summary>
public class GameSystemBase
{
	protected static GameSystemBase m_instance = null;

	public static GameSystemBase Instance
	{
		get { return m_instance; }
	}

	public GameSystemBase()
	{
		m_instance = this;
	}
}
