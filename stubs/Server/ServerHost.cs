// Stand-in for the game's servers (not here): starts them in this process on 127.0.0.1, for the Player and the tests.
namespace StandIn.Server
{
    public class ServerHost
    {
        /// <summary>The game's first web address (MELMEREN_WEB_URL).</summary>
        public string WebUrl { get { return Web.Url; } }
        public int GamePort { get { return Game.Port; } }
        public GameServer Game { get; private set; }
        public WebServer Web { get; private set; }

        /// <summary>A port of 0 means a free one.</summary>
        public static ServerHost Start(int webPort = 0, int gamePort = 0)
        {
            GameServer game = new GameServer(gamePort);
            ServerHost host = new ServerHost { Game = game, Web = new WebServer(webPort, "127.0.0.1", game.Port) };
            game.Accounts = host.Web.Accounts;
            return host;
        }

        public void Stop()
        {
            Web.Stop();
            Game.Stop();
        }
    }
}
