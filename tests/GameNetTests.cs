using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MelmeRen;
using Nettention.Proud;
using StandIn.Server;
using UnBrokenSocket;
using UnityEngine;
using Xunit;

/// <summary>BKNetwork against the stand-in game server; the second player of a lane is a bare client.</summary>
[Collection("SceneStandIn")]
public class GameNetTests : IDisposable
{
    /// <summary>
    /// Every bot proxy call in these tests is sent to the server host with this send context.
    /// </summary>
    static readonly RmiContext X = RmiContext.SecureReliableSend;
    static readonly HostID S = HostID.HostID_Server;
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own host, which Dispose
    /// stops.
    /// </summary>
    readonly ServerHost host = ServerHost.Start();
    readonly List<Bot> bots = new List<Bot>();
    /// <summary>
    /// A singleton that outlives the test instance, which is why Dispose disconnects it.
    /// </summary>
    BKNetwork net { get { return BKNetwork.Instance; } }

    // The title's patch: the tables the lanes need, in the resource cache.
    public GameNetTests()
    {
        // A fresh temp data directory for each test, set before any manager loads.
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", Directory.CreateTempSubdirectory("melmeren").FullName);
        // The XML tables are copied under the .xts extension into the ResourceCache folder, where
        // StageInfoManager and MissionManager then read them.
        string cache = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "ResourceCache")).FullName;
        foreach (string name in new[] { "_RefStage", "_RefSingleStageEntryFee", "_RefStageOpen", "_RefMission", "_RefMission_Reward" })
            File.Copy(Path.Combine(GameTables.Folder, name + ".xml"), Path.Combine(cache, name + ".xts"));
        StageInfoManager.Instance.Load();
        // MissionManager.Instance stays null until a component exists, so the object is created
        // only on the first test that needs it.
        if (MissionManager.Instance == null) { new GameObject("MissionManager").AddComponent<MissionManager>(); }
        MissionManager.Instance.Load();
    }

    /// <summary>A second player: the game's proxy and stub on a plain UnBrokenSocket client.</summary>
    class Bot
    {
        public readonly Client Client = new Client();
        public readonly BowlingC2S.Proxy Proxy = new BowlingC2S.Proxy();
        public readonly BowlingS2C.Stub Stub = new BowlingS2C.Stub();
        /// <summary>
        /// Stub handlers append tags here; tests check them with Contains, Count and Last.
        /// </summary>
        public readonly ConcurrentQueue<string> Seen = new ConcurrentQueue<string>();

        public Bot(int port, string uid)
        {
            // Routes the proxy's sends and the stub's incoming calls through this client's
            // connection.
            Proxy.NotifySendByProxy = Client.NotifySendByProxy;
            Stub.BeforeRmiInvocation = Client.NotifyRecvByStub;
            Stub.LoginAck = (r, ok, time, country) => Seen.Enqueue("login");
            // For example, a lane state of WaitPlayer is logged as "lane WaitPlayer".
            Stub.NotifyLaneState = (r, s) => Seen.Enqueue("lane " + s);
            Stub.NotifyFriendInfo = (r, f) => Seen.Enqueue("friend " + f.UserUID);
            Stub.NotifyReceiveFriendBattle = (r, u, pid, n, fb, c, stage, sec, id, change, ip, port2) => Seen.Enqueue("challenge " + u);
            Stub.NotifyGameResult = (r, end, winner, next) => Seen.Enqueue("result " + winner);
            Stub.NotifyPlayGame = (r, first, entry) => Seen.Enqueue("entry " + entry);
            // Only the uid, the streak and the best streak are kept, as "streak <uid> <streak>
            // <best>".
            Stub.NotifyPlayerInfo = (r, auto, uid, pid, lv, exp, name, chip, c, ball, pin, win, play, streak, best, chips, fb, fid, tier, rank, score, ids)
                => Seen.Enqueue("streak " + uid + " " + streak + " " + best);
            ConnectionParam param = new ConnectionParam { attachProxy = Proxy, attachStub = Stub };
            param.param.serverPort = (ushort)port;
            // LoginReq is sent only once the join completes, so NewBot waits for the "login" tag
            // before using the bot.
            Client.OnJoinServerComplete += info => Proxy.LoginReq(S, X, uid);
            Client.Connection(param);
        }
    }

    public void Dispose()
    {
        net.Disconnect();
        foreach (Bot bot in bots) { bot.Client.Close(); }
        host.Stop();
    }

    /// <summary>
    /// Fails the test after 10 s. Each round runs one scene frame for the game client and one
    /// FrameMove for each bot, then sleeps 2 ms so the server's threads can answer.
    /// </summary>
    void Pump(Func<bool> until)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!until())
        {
            Assert.True(DateTime.Now < end, "timed out");
            SceneStandIn.RunFrame();
            foreach (Bot bot in bots) { bot.Client.FrameMove(); }
            Thread.Sleep(2);
        }
    }

    Account NewAccount(int pid)
    {
        // Locked like every other access to the store in these tests. The assignment replaces any
        // account already under that UID with a fresh default one.
        lock (host.Web.Accounts) { return host.Web.Accounts[CommonDefine.PIDToUID(pid)] = new Account { UID = CommonDefine.PIDToUID(pid), PID = pid }; }
    }

    Account Login(int pid)
    {
        Account a = NewAccount(pid);
        // A BowlingGameSystem is created only if none exists yet.
        if (BowlingGameSystem.Instance == null) { new BowlingGameSystem(); }
        // AccountManager starts from the same level, chips, cash and tickets as the server's
        // account, so later client-side totals can be compared with the server's.
        AccountManager.Instance.Login(false, 0, a.PID, a.Level, a.Exp, a.Cash, a.Chip, a.Ticket, 0, a.CanPlayFreeSlot, false, false, DateTime.Now);
        net.Connect(a.UID, "127.0.0.1", host.GamePort);
        Pump(() => net.IsLogin);
        return a;
    }

    Bot NewBot(int pid)
    {
        Bot bot = new Bot(host.GamePort, NewAccount(pid).UID);
        bots.Add(bot);
        Pump(() => bot.Seen.Contains("login"));
        return bot;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GameServerLogin_KnownAccountLogsInOthersAreDisconnected(bool known)
    {
        // The known case logs in an account that is in the store. The other case connects with a
        // UID that no call adds, and the server then drops the connection.
        if (known)
        {
            Login(901);
            Assert.Equal(BKNetwork.NetState.Connected, net.CurrentNetState);
            Assert.Equal(Season(RankingType.Multi), RankManager.Instance.CurrentSeasonInfo(RankingType.Multi).SeasonNumber);
            Assert.Equal(RankingState.Unregistered, RankManager.Instance.MyInfo(RankingType.Multi).State);
            Assert.Equal(DateTime.Now.DayOfWeek, net.ServerTime.DayOfWeek);
        }
        else
        {
            net.Connect("000000999", "127.0.0.1", host.GamePort);
            Pump(() => net.CurrentNetState == BKNetwork.NetState.Disconnected);
            Assert.False(net.IsLogin);
        }
    }

    /// <summary>
    /// Counts whole weeks since a fixed start date, plus one: 13 days after it gives 13 / 7 = 1, so
    /// season 2.
    /// </summary>
    static int Season(RankingType type) { return (int)(DateTime.Now - new DateTime(2024, 1, 1)).TotalDays / 7 + 1; }

    // One free spin, then spins cost the ticket type's tickets; the winnings reach AccountManager.
    [Fact]
    public void SlotMachine_FreeSpinOnceThenTickets()
    {
        Account a = Login(902);
        var acks = new List<(bool ok, int prize)>();
        // Records ok and the product prize * bonus for each ack, in arrival order.
        net.PlaySlotMachineAck = (ok, err, type, icon, prize, bonus) => acks.Add((ok, prize * bonus));
        net.PlaySlotMachineReq(CommonDefine.SlotMachineTicketType.Free);
        // The second free spin is refused. The Ticket8 spin costs 8 of the 10 starting tickets.
        net.PlaySlotMachineReq(CommonDefine.SlotMachineTicketType.Free);
        net.PlaySlotMachineReq(CommonDefine.SlotMachineTicketType.Ticket8);
        Pump(() => acks.Count == 3);
        Assert.Equal(new[] { true, false, true }, acks.Select(x => x.ok));
        // Only the accepted spins (acks 0 and 2) add chips to the 3000 start.
        Assert.Equal(3000 + acks[0].prize + acks[2].prize, AccountManager.Instance.Chip);
        Assert.Equal(10 - 8, AccountManager.Instance.Ticket);
    }

    // A spin costs Roulette_SubtractingTheCount cash and pays a row of the roulette table.
    [Fact]
    public void Roulette_CostsCashAndPaysAReward()
    {
        Account a = Login(903);
        CReward reward = null;
        net.RouletteStartAck = (result, r) => reward = r;
        net.ReqeuestRouletteStart();
        // Waits both for the reward ack and for the client's cash to read 10.
        Pump(() => reward != null && AccountManager.Instance.Cash == 10);
        // The server-side account is read under the same lock the server's store is kept under.
        lock (host.Web.Accounts)
        {
            Assert.Contains(reward.Type, new[] { RewardType.Chip, RewardType.Ticket, RewardType.Item, RewardType.Ball });
            if (reward.Type == RewardType.Ball) Assert.True(a.Balls.ContainsKey(reward.Key));
            if (reward.Type == RewardType.Chip) Assert.Equal(3000 + reward.Value, a.Chip);
        }
    }

    // Collecting is free once the cool time is over, refused during it, and paid for with cash to skip it.
    [Fact]
    public void CollectChips_CoolTimeThenPaidSkip()
    {
        Login(904);
        int acks = 0;
        // The delegate is kept in a variable so the same instance can be removed at the end.
        BKNetwork.CollectChipAckDelegate onAck = () => acks++;
        net.AddCollectChipAck(onAck);
        // The first collect pays 500 chips. The second, still in cool time, gets no ack. The paid
        // skip costs 2 cash and pays another 500, giving 3000 + 500 + 500 chips and 15 - 2 cash.
        net.CollectChipReq(CommonDefine.CollectType.After_CoolTime);
        net.CollectChipReq(CommonDefine.CollectType.After_CoolTime);
        net.CollectChipReq(CommonDefine.CollectType.Befor_CoolTime);
        Pump(() => acks == 2);
        // net is shared across tests, so the handler is removed here rather than left on the
        // singleton.
        net.DeleteCollectChipAck(onAck);
        Assert.Equal(3000 + 500 + 500, AccountManager.Instance.Chip);
        Assert.Equal(15 - 2, AccountManager.Instance.Cash);
        Assert.False(AccountManager.Instance.IsInCollectTime);
    }

    // JoinLane pairs two players of the same stage and mode; a single game needs nobody.
    [Fact]
    public void JoinLane_PairsSameStageAndModeSinglePlaysAlone()
    {
        Login(905);
        Bot bot = NewBot(906);
        net.JoinLane(CommonDefine.GameMode.OneOnOne, 2, true);
        // The bot asks for stage 3 and the client for stage 2, so no pair forms and both stay in
        // WaitPlayer.
        bot.Proxy.JoinLane(S, X, CommonDefine.GameMode.OneOnOne, 3, true);
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.WaitPlayer && bot.Seen.Contains("lane WaitPlayer"));
        // The same stage and mode now pair the two players.
        bot.Proxy.JoinLane(S, X, CommonDefine.GameMode.OneOnOne, 2, true);
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.WaitAction);

        // A single game goes straight to WaitAction without a partner. The bot's lane ends, which
        // it sees as "lane None".
        net.JoinLane(CommonDefine.GameMode.Single, 101, true);
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.WaitAction && bot.Seen.Contains("lane None"));
        Assert.Equal(3000 - 500, AccountManager.Instance.Chip);
    }

    /// <summary>What PhaseGameReady sets up before the lane: my player and the stage.</summary>
    static void ReadyGame(Account me)
    {
        BowlingPlayerManager.Instance.Clear();
        // Sets up my player, as PhaseGameReady does, before the lane starts.
        BowlingPlayerManager.Instance.SetPlayerInfo(false, me.UID, me.PID, 1, 0, me.UID, me.Chip, "us", 1, 1, 0, 0, 0, 0, 0, false, "", 0, 0, 0);
        StageManager.Instance.SetStageIndex(1);
    }

    /// <summary>
    /// The lane's two handshakes in order: WaitAction, then GameReadyActionComplete, then Ready,
    /// then GameReadyComplete, then Game. When a bot is given, it must send each step too, or the
    /// lane never moves on.
    /// </summary>
    void ReadySteps(Bot bot = null)
    {
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.WaitAction);
        net.GameReadyActionComplete();
        if (bot != null) { bot.Proxy.GameReadyActionComplete(S, X); }
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.Ready);
        net.GameReadyComplete();
        if (bot != null) { bot.Proxy.GameReadyComplete(S, X); }
        Pump(() => net.CurrentLaneState == BKNetwork.LaneState.Game);
    }

    // A beginner's first 1-on-1 on the beginner stage starts at once against a rookie the server bowls for.
    [Fact]
    public void BeginnerMatch_RookieRivalBowlsItsFrame()
    {
        Account me = Login(911);
        ReadyGame(me);
        var turns = new List<int>();
        net.NotifyNextPlayer = pid => turns.Add(pid);
        // Stage 1 with no bot.
        net.JoinLane(CommonDefine.GameMode.OneOnOne, 1, true);
        ReadySteps();
        BowlingPlayer rookie = BowlingPlayerManager.Instance.AllPlayers.Single(p => !p.IsMine);
        Assert.True(rookie.IsAutoPlayer);
        // A strike, with no pins left standing, ends my frame. The turn passes to the rookie and
        // then comes back to me.
        net.SendScore(0, 10, 10, Standing(0), false);
        Pump(() => turns.LastOrDefault() == me.PID);
        Assert.Equal(rookie.PID, turns[0]);
    }

    /// <summary>Friends, a challenge accepted, the lane's ready steps, then the game: A bowls first.</summary>
    Bot StartFriendBattle(Account me)
    {
        Bot bot = NewBot(me.PID + 1);
        ReadyGame(me);
        net.InviteInGameFriendReq(me.PID + 1);
        Pump(() => bot.Seen.Contains("friend " + me.UID));
        bot.Proxy.AcceptInviteInGameFriendReq(S, X, me.UID, me.PID);
        net.RequestFriendList();
        Pump(() => FriendManager.Instance.IsFriend(me.PID + 1));

        // Both players use the same stage, 1.
        net.JoinFriendBattleReq(CommonDefine.PIDToUID(me.PID + 1), me.PID + 1, 1, true);
        Pump(() => bot.Seen.Contains("challenge " + me.UID));
        bot.Proxy.AcceptFriendBattleReq(S, X, me.UID, 1);
        ReadySteps(bot);
        return bot;
    }

    /// <summary>
    /// The first count pins are true: Standing(3) marks pins 0 to 2 as standing and the rest as
    /// down.
    /// </summary>
    static bool[] Standing(int count) { return Enumerable.Range(0, BowlingDefine.defaultPinCount).Select(i => i < count).ToArray(); }

    // Turns: a strike ends the frame, a second ball stays with the bowler; the stage's 3 frames end the
    // game, the higher score takes the pot less the rental fee; two strikes clear mission 1 (500 chips);
    // chat reaches every player; the ranking list then holds both. A rematch has no bonus (the stage's
    // entry) and tells the rival the winner's streak.
    [Fact]
    public void PlayWithFriends_TurnsChatResultRankingAndRematch()
    {
        Account me = Login(907);
        Bot bot = StartFriendBattle(me);
        var turns = new List<int>();
        var chat = new List<string>();
        int winner = -1;
        net.NotifyNextPlayer = pid => turns.Add(pid);
        net.NotifyGameResult = (end, w, next) => winner = w;
        BKNetwork.NotifySendChatDelegate onChat = (pid, msg) => chat.Add(pid + " " + msg);
        net.AddNotifySendChatDelegate(onChat);

        // Each pass adds three turns: 908 after my strike, 908 after the bot's first ball of 7,
        // and 907 after its 1.
        for (int frame = 0; frame < 2; frame++)
        {
            net.SendScore(0, 10, 10, Standing(0), false);
            Pump(() => turns.Count == 3 * frame + 1);
            bot.Proxy.SendScore(S, X, 0, 7, 7, Standing(3), false);
            Pump(() => turns.Count == 3 * frame + 2);
            bot.Proxy.SendScore(S, X, 0, 1, 1, Standing(2), false);
            Pump(() => turns.Count == 3 * frame + 3);
        }
        // The last frame: two balls without a mark each.
        net.SendScore(0, 3, 3, Standing(7), false);
        net.SendScore(0, 4, 4, Standing(3), false);
        // After my 3, the turn stays with me (907). After my 4, it goes to 908, making 8 turns.
        // The bot's 7 adds a ninth turn, and its 1 ends the game.
        Pump(() => turns.Count == 8);
        bot.Proxy.SendScore(S, X, 0, 7, 7, Standing(3), false);
        bot.Proxy.SendScore(S, X, 0, 1, 1, Standing(2), false);
        bot.Proxy.SendChat(S, X, "Game_Chat_1");
        Pump(() => winner >= 0 && chat.Count == 1);
        net.DeleteNotifySendChatDelegate(onChat);

        Assert.Equal(new[] { 908, 908, 907, 908, 908, 907, 907, 908, 908 }, turns);
        // My score: 10+10+3 = 23, then 10+3+4 = 17, then 7, for 47. The bot scores 8 in each of 3
        // frames, for 24.
        Assert.Equal(907, winner);   // 47 to 24
        Assert.Equal("908 Game_Chat_1", chat[0]);
        // With a bonus rate of 0, entry is 100, so 3000 - 100 + 180 + 500 = 3580 chips.
        long entry = 100 * Math.Max(1, BowlingGameSystem.Instance.CurrentGameBonusRate);
        Assert.True(MissionManager.Instance.IsClearCurrentMission);
        Assert.Equal(3000 - entry + (long)(entry * 2 * 0.9 + 0.1) + 500, AccountManager.Instance.Chip);
        Assert.Equal(RankingState.Started, RankManager.Instance.MyInfo(RankingType.Multi).State);
        RankManager.Instance.RequestRankingList(RankingType.Multi, RankingListType.Global, 1, 20);
        Pump(() => RankManager.Instance.GetRankingList(RankingType.Multi, RankingListType.Global) != null);
        Assert.Equal(new[] { 907, 908 }, RankManager.Instance.GetRankingList(RankingType.Multi, RankingListType.Global).Select(r => r.UserPID));

        // A rematch repeats the ready steps. The bot must see two entry notifications and my
        // streak at 1, with a best of 1.
        net.ReBattle();
        bot.Proxy.ReBattle(S, X);
        ReadySteps(bot);
        Pump(() => bot.Seen.Count(s => s.StartsWith("entry")) == 2 && bot.Seen.Contains("streak " + me.UID + " 1 1"));
        Assert.Equal("entry 100", bot.Seen.Last(s => s.StartsWith("entry")));
        Assert.Equal(0, BowlingGameSystem.Instance.CurrentGameBonusRate);
    }

    // A drop in the middle of the game: the client resumes its session and gets the ball it missed.
    [Fact]
    public void ReconnectMidGame_ResumesAndResendsTheMissedBall()
    {
        Account me = Login(909);
        Bot bot = StartFriendBattle(me);
        var balls = new List<int>();
        net.NotifyPlayResult = (pid, score, fall, pins, gutter) => balls.Add(fall);
        // Two of my balls: 4 down, then 5 of the 6 left.
        net.SendScore(0, 4, 4, Standing(6), false);
        net.SendScore(0, 5, 5, Standing(1), false);
        Pump(() => balls.Count == 2);

        host.Game.Net.CloseConnection(host.Game.Bowling.PlayerOf(me.UID).Host);
        bot.Proxy.SendScore(S, X, 0, 9, 9, Standing(1), false);
        Pump(() => balls.Count == 3);
        Assert.Equal(new[] { 4, 5, 9 }, balls);
        Assert.True(net.IsLogin);
        Assert.Equal(BKNetwork.LaneState.Game, net.CurrentLaneState);
    }
}
