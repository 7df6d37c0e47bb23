// Stand-in for the game's servers (not here): starts them in this process on 127.0.0.1, for the Player and the tests.
namespace StandIn.Server
{
    public class ServerHost
    {
        /// <summary>null until the web server exists.</summary>
        public string WebUrl { get; private set; }
        public int GamePort { get { return Game.Port; } }
        public GameServer Game { get; private set; }

        /// <summary>A port of 0 means a free one.</summary>
        public static ServerHost Start(int webPort = 0, int gamePort = 0)
        {
            return new ServerHost { Game = new GameServer(gamePort) };
        }

        public void Stop()
        {
            Game.Stop();
        }
    }
}
