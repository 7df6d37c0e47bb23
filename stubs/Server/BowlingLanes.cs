// Stand-in for the game server's lanes (not here): matching, the ready steps, turns, scores and the game's end over the game's RMIs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Nettention.Proud;
using MelmeRen;

namespace StandIn.Server
{
    /// <summary>One ball: pins knocked down, whether none was left standing, a gutter.</summary>
    public struct Ball
    {
        public int Fall;
        public bool Clear;
        public bool Gutter;
    }

    public class Seat
    {
        public Player Player;
        public int PID;
        public readonly List<List<Ball>> Frames = new List<List<Ball>>();
        /// <summary>This step done (ready action, ready, rebattle).</summary>
        public bool Done;
        public int Rewinds;
        /// <summary>The rookie rival of a beginner's first match: the server bowls for it.</summary>
        public bool Auto;
        /// <summary>The pins the last ball left (true = standing), for a ball that timed out.</summary>
        public bool[] Pins;
    }

    public class Lane
    {
        public CommonDefine.GameMode Mode;
        public int StageId;
        public Dictionary<string, string> Stage;
        public readonly List<Seat> Seats = new List<Seat>();
        public BKNetwork.LaneState State = BKNetwork.LaneState.WaitPlayer;
        /// <summary>A friend battle's invited player until they join.</summary>
        public string Invited;
        public bool IsOver;
        public long Entry;
        public int Turn;
        public Timer Timer;
        public DateTime Started;

        public IEnumerable<Player> Players { get { return Seats.Select(s => s.Player); } }
        public int MaxFrame { get { return (int)Stage.Num("FrameCnt"); } }
    }

    public partial class BowlingServer
    {
        const int AutoPID = 999999999;

        void BindLanes(BowlingC2S.Stub c2s)
        {
            c2s.JoinLane = (r, mode, stageId, isNewMatch) => Do(r, (p, a) => JoinLane(p, a, mode, stageId));
            c2s.LeaveLane = (r) => Do(r, (p, a) => LeaveLane(p, true));
            c2s.GameReadyActionComplete = (r) => Do(r, (p, a) => Step(p, BKNetwork.LaneState.WaitAction));
            c2s.GameReadyComplete = (r) => Do(r, (p, a) => Step(p, BKNetwork.LaneState.Ready));
            // The ball is rolling: the round's time limit no longer applies.
            c2s.StartRound = (r) => Do(r, (p, a) => { if (p.Lane != null && p.Lane.State == BKNetwork.LaneState.Game && !p.Lane.IsOver) { StopTimer(p.Lane); } });
            c2s.SendScore = (r, score, fall, fallCount, pins, gutter) => Do(r, (p, a) => Score(p, fall, pins, gutter));
            c2s.UseItem = (r, item, isPurchase) => Do(r, (p, a) => UseItem(p, a, item, isPurchase));
            c2s.RollBackFrameReq = (r) => Do(r, RollBackFrame);
            c2s.UserPingReq = (r, pids) => Do(r, (p, a) =>
            {
                // Loopback has no delay worth showing: a connected player pings 0, one whose connection is down 600.
                Dictionary<int, int> pings = new Dictionary<int, int>();
                foreach (Seat seat in p.Lane == null ? new List<Seat>() : p.Lane.Seats)
                {
                    if (pids.Contains(seat.PID)) { pings[seat.PID] = server.IsConnected(seat.Player.Session) ? 0 : 600; }
                }
                s2c.UserPingAck(p.Host, ctx, pings);
            });
            c2s.ReBattle = (r) => Do(r, ReBattle);
            c2s.QuestionBoxReq = (r) => Do(r, QuestionBox);
            c2s.SendBallPosition = (r, x, y, z) => Do(r, (p, a) =>
            {
                if (p.Lane == null) { return; }
                foreach (Player to in p.Lane.Players.Where(o => o != p)) { s2c.NotifyBallPosition(to.Host, ctx, a.PID, x, y, z); }
            });
            c2s.SendChat = (r, message) => Do(r, (p, a) =>
            {
                if (p.Lane == null) { return; }
                foreach (Player to in p.Lane.Players) { s2c.NotifySendChat(to.Host, ctx, a.PID, message); }
            });

            c2s.JoinFriendBattleReq = (r, uid, pid, stageId, isFriend) => Do(r, (p, a) => JoinFriendBattle(p, a, uid, stageId));
            c2s.AcceptFriendBattleReq = (r, uid, stageId) => Do(r, (p, a) =>
            {
                Lane lane = PlayerOf(uid).Lane;
                if (lane == null || lane.Invited != p.UID)
                {
                    s2c.AcceptFriendBattleAck(p.Host, ctx, false, FriendBusy);
                    return;
                }
                LeaveLane(p, false);
                lane.Invited = null;
                Sit(lane, p, a);
                s2c.AcceptFriendBattleAck(p.Host, ctx, true, 0);
                StartAction(lane);
            });
            c2s.RefuseFriendBattleReq = (r, uid, serverId, stageId) => Do(r, (p, a) =>
            {
                Lane lane = PlayerOf(uid).Lane;
                if (lane != null && lane.Invited == p.UID) { Close(lane); }
            });
            c2s.NotifyCancelFriendBattle = (r, uid, stageId) => Do(r, (p, a) => LeaveLane(p, true));
        }

        void Broadcast(Lane lane, BKNetwork.LaneState state)
        {
            lane.State = state;
            foreach (Player to in lane.Players) { s2c.NotifyLaneState(to.Host, ctx, state); }
        }

        Seat Sit(Lane lane, Player p, Account a)
        {
            Seat seat = new Seat { Player = p, PID = a.PID };
            lane.Seats.Add(seat);
            p.Lane = lane;
            s2c.NotifyLaneState(p.Host, ctx, lane.State);
            return seat;
        }

        /// <summary>Runs f after ms under the server's and the store's locks, unless the lane's timer was replaced by then.</summary>
        void After(Lane lane, long ms, Action f)
        {
            StopTimer(lane);
            Timer timer = null;
            timer = lane.Timer = new Timer(state =>
            {
                lock (server.Net) lock (Accounts)
                {
                    if (lane.Timer == timer) { lane.Timer = null; f(); }
                }
            }, null, ms, Timeout.Infinite);
        }

        static void StopTimer(Lane lane)
        {
            if (lane.Timer != null) { lane.Timer.Dispose(); lane.Timer = null; }
        }

        /// <summary>
        /// Single: pays the entry fee (by the plays this season, unless a video paid it) and plays alone.
        /// Others: joins a lane of the same stage and mode waiting for a player, or opens one.
        /// </summary>
        void JoinLane(Player p, Account a, CommonDefine.GameMode mode, int stageId)
        {
            LeaveLane(p, false);
            Dictionary<string, string> stage = GameTables.Row("_RefStage", "ID", stageId);
            if (stage == null)
            {
                s2c.JoinLaneAck(p.Host, ctx, false, 1);
                return;
            }
            if (mode == CommonDefine.GameMode.Single)
            {
                List<Dictionary<string, string>> fees = GameTables.Rows("_RefSingleStageEntryFee").Where(r => r.Num("StageID") == stageId).ToList();
                long plays = Math.Clamp(p.StagePlays.GetValueOrDefault(stageId) + 1, fees.Min(r => r.Num("PlayCnt")), fees.Max(r => r.Num("PlayCnt")));
                Dictionary<string, string> fee = fees.First(r => r.Num("PlayCnt") == plays);
                if (!p.FreeEntry && !a.Pay(fee.ContainsKey("CostType") ? fee.Num("CostType") : (long)CommonDefine.CostType.Chip, fee.Num("EntryFee")))
                {
                    s2c.JoinLaneAck(p.Host, ctx, false, WebServer.NotEnoughMoney);
                    return;
                }
                p.FreeEntry = false;
                SendActor(p, a);
            }
            Lane lane = mode == CommonDefine.GameMode.Single ? null : players.Values.Select(o => o.Lane)
                .FirstOrDefault(l => l != null && l.Mode == mode && l.StageId == stageId && l.State == BKNetwork.LaneState.WaitPlayer && !l.IsOver && l.Invited == null);
            // A beginner's first 1-on-1 on the beginner stage is against a rookie the server bowls for.
            bool rookie = lane == null && mode == CommonDefine.GameMode.OneOnOne && stageId == GameTables.Config("BeginnerStageID")
                && a.Stats.GetValueOrDefault("a19") + a.Stats.GetValueOrDefault("a20") + a.Stats.GetValueOrDefault("a21") == 0;
            bool full = lane != null || rookie || mode == CommonDefine.GameMode.Single;
            if (lane == null) { lane = new Lane { Mode = mode, StageId = stageId, Stage = stage }; }
            s2c.JoinLaneAck(p.Host, ctx, true, 0);
            Sit(lane, p, a);
            if (rookie) { lane.Seats.Add(new Seat { Player = new Player { UID = CommonDefine.PIDToUID(AutoPID), Lane = lane }, PID = AutoPID, Auto = true }); }
            if (full) { StartAction(lane); }
        }

        /// <summary>Opens a lane for the challenger and sends the invitation; it lapses after FriendBattleWaittingPeriod.</summary>
        void JoinFriendBattle(Player p, Account a, string uid, int stageId)
        {
            Player target = PlayerOf(uid);
            Account ta;
            Accounts.TryGetValue(uid, out ta);
            int error = ta == null || target.Session == null || target.Lane != null || ta.Options.GetValueOrDefault((int)OptionManager.OptionType.BlockChallenge) == "1" ? FriendBusy
                : target.Blocked.Contains(p.UID) ? (int)BowlingKingCommon.COMMON_ERROR_CODE.ERROR_FRIEND_BLOCK_MY_ACCOUNT : 0;
            if (error != 0)
            {
                s2c.JoinFriendBattleAck(p.Host, ctx, false, error);
                return;
            }
            LeaveLane(p, false);
            Lane lane = new Lane { Mode = CommonDefine.GameMode.PlayWithFriends, StageId = stageId, Stage = GameTables.Row("_RefStage", "ID", stageId), Invited = uid };
            s2c.JoinFriendBattleAck(p.Host, ctx, true, 0);
            Sit(lane, p, a);
            long wait = GameTables.Config("FriendBattleWaittingPeriod");
            s2c.NotifyReceiveFriendBattle(target.Host, ctx, p.UID, a.PID, Nick(a), a.FacebookID, p.Country, stageId, (int)wait, 1, false, "", 0);
            After(lane, wait * 1000, () => { if (lane.Invited != null) Close(lane); });
        }

        /// <summary>
        /// Every player is here: each learns the others, the bonus rate and the entry are set (as
        /// PanelVS shows them; a rematch, whose lane is still over, has no bonus, as the client's
        /// ReMatch clears it), and the lane waits for each player's match animation.
        /// </summary>
        void StartAction(Lane lane)
        {
            int rate = lane.IsOver || lane.Mode == CommonDefine.GameMode.Single || lane.Seats.Any(x => x.Auto) || random.Next(10) != 0 ? 0 : 2;
            lane.Entry = lane.Stage.Num("EntryFee");
            if (rate != 0)
            {
                lane.Entry *= rate;
                long poorest = lane.Players.Select(o => Accounts[o.UID].Chip).Where(c => c < lane.Entry).DefaultIfEmpty(lane.Entry).Min();
                lane.Entry = poorest;
            }
            foreach (Seat seat in lane.Seats)
            {
                seat.Done = false;
                s2c.NotifyGameBonusRate(seat.Player.Host, ctx, rate);
                foreach (Seat other in lane.Seats.Where(o => o != seat))
                {
                    if (other.Auto)
                    {
                        s2c.NotifyPlayerInfo(seat.Player.Host, ctx, true, other.Player.UID, AutoPID, 1, 0, "Rookie", lane.Entry, "us", 1, 1,
                            0, 0, 0, 0, 0, false, "", 0, 0, 0, new int[0]);
                        continue;
                    }
                    Account oa = Accounts[other.Player.UID];
                    Rank rank = Roll(other.Player, RankingType.Multi);
                    s2c.NotifyPlayerInfo(seat.Player.Host, ctx, false, oa.UID, oa.PID, oa.Level, oa.Exp, Nick(oa), oa.Chip, other.Player.Country,
                        oa.Balls.FirstOrDefault(b => b.Value).Key, oa.Pins.FirstOrDefault(b => b.Value).Key,
                        (int)oa.Stats.GetValueOrDefault("a19"), (int)(oa.Stats.GetValueOrDefault("a19") + oa.Stats.GetValueOrDefault("a20") + oa.Stats.GetValueOrDefault("a21")),
                        oa.WinStreak, oa.BestWinStreak, rank.Score, !string.IsNullOrEmpty(oa.FacebookID), oa.FacebookID, Tier(RankingType.Multi, rank),
                        rank.Games > 0 ? Position(other.Player, RankingType.Multi, rank) : 0, rank.Score, oa.Achievements.ToArray());
                }
            }
            lane.IsOver = false;
            StopTimer(lane);
            Broadcast(lane, BKNetwork.LaneState.WaitAction);
        }

        /// <summary>GameReadyActionComplete in WaitAction, GameReadyComplete in Ready: when every player did it the lane moves on.</summary>
        void Step(Player p, BKNetwork.LaneState step)
        {
            Lane lane = p.Lane;
            if (lane == null || lane.State != step || lane.IsOver) { return; }
            lane.Seats.First(s => s.Player == p).Done = true;
            if (lane.Seats.Any(s => !s.Done && !s.Auto)) { return; }
            foreach (Seat seat in lane.Seats) { seat.Done = false; }
            if (step == BKNetwork.LaneState.WaitAction) { Broadcast(lane, BKNetwork.LaneState.Ready); }
            else { StartGame(lane); }
        }

        /// <summary>The first to join bowls first; a multi game gives each player a mission.</summary>
        void StartGame(Lane lane)
        {
            lane.Turn = 0;
            lane.Started = DateTime.Now;
            List<Dictionary<string, string>> missions = GameTables.Rows("_RefMission");
            foreach (Seat seat in lane.Seats)
            {
                Player p = seat.Player;
                seat.Frames.Clear();
                seat.Rewinds = 0;
                if (seat.Auto) { continue; }
                if (lane.Mode == CommonDefine.GameMode.Single)
                {
                    p.StagePlays[lane.StageId] = p.StagePlays.GetValueOrDefault(lane.StageId) + 1;
                }
                else
                {
                    p.Mission = (int)missions[Accounts[p.UID].MissionClears % missions.Count].Num("ID");
                    p.MissionProgress = 0;
                    s2c.NotifyMission(p.Host, ctx, p.Mission);
                }
                s2c.NotifyPlayGame(p.Host, ctx, lane.Seats[0].PID, (int)lane.Entry);
            }
            Broadcast(lane, BKNetwork.LaneState.Game);
            NextTurn(lane, true);
        }

        /// <summary>
        /// The bowler of lane.Turn starts a frame (or bowls again in it); a multi game gives each ball
        /// RoundLimitPeriod until it rolls (StartRound), then counts it as a 0-pin ball that timed out.
        /// </summary>
        void NextTurn(Lane lane, bool isNewFrame)
        {
            Seat seat = lane.Seats[lane.Turn];
            if (isNewFrame)
            {
                seat.Frames.Add(new List<Ball>());
                seat.Pins = Enumerable.Repeat(true, BowlingDefine.defaultPinCount).ToArray();
            }
            if (seat.Auto)
            {
                After(lane, 2000, () => AutoBall(seat));
            }
            else if (lane.Mode != CommonDefine.GameMode.Single)
            {
                After(lane, GameTables.Config("RoundLimitPeriod"), () => Score(seat.Player, -1, seat.Pins, false));
            }
        }

        /// <summary>The rookie knocks down a random number of the standing pins.</summary>
        void AutoBall(Seat seat)
        {
            bool[] pins = (bool[])seat.Pins.Clone();
            List<int> standing = Enumerable.Range(0, pins.Length).Where(i => pins[i]).ToList();
            int fall = random.Next(standing.Count + 1);
            foreach (int i in standing.OrderBy(i => random.Next()).Take(fall)) { pins[i] = false; }
            Score(seat.Player, fall, pins, false);
        }

        static bool IsLastFrame(Lane lane, Seat seat) { return seat.Frames.Count == lane.MaxFrame; }

        /// <summary>
        /// A frame ends on a strike or after two balls; the last frame gives a third ball after a
        /// strike or a spare.
        /// </summary>
        static bool IsFrameOver(Lane lane, Seat seat)
        {
            List<Ball> f = seat.Frames[seat.Frames.Count - 1];
            if (!IsLastFrame(lane, seat)) { return f.Count == BowlingDefine.throwCount || (f.Count == 1 && f[0].Clear); }
            return f.Count == BowlingDefine.maxRoundThrowCount || (f.Count == BowlingDefine.throwCount && !f[0].Clear && !f[1].Clear);
        }

        /// <summary>Ten-pin scoring: a strike adds the next two balls, a spare the next one; the last frame is its balls.</summary>
        static int TotalScore(Lane lane, Seat seat)
        {
            List<Ball> balls = seat.Frames.SelectMany(f => f).ToList();
            int total = 0, index = 0;
            for (int i = 0; i < seat.Frames.Count; i++)
            {
                List<Ball> f = seat.Frames[i];
                total += f.Sum(b => b.Fall);
                if (i < lane.MaxFrame - 1 && f.Count > 0)
                {
                    int bonus = f[0].Clear ? 2 : f.Count == 2 && f[1].Clear ? 1 : 0;
                    total += balls.Skip(index + f.Count).Take(bonus).Sum(b => b.Fall);
                }
                index += f.Count;
            }
            return total;
        }

        /// <summary>The bowler's ball: relayed to every player, then the turn (the same player again inside a frame).</summary>
        void Score(Player p, int fall, bool[] pins, bool gutter)
        {
            Lane lane = p.Lane;
            if (lane == null || lane.State != BKNetwork.LaneState.Game || lane.Seats[lane.Turn].Player != p) { return; }
            Seat seat = lane.Seats[lane.Turn];
            StopTimer(lane);
            List<Ball> frame = seat.Frames[seat.Frames.Count - 1];
            frame.Add(new Ball { Fall = Math.Max(fall, 0), Clear = !pins.Contains(true), Gutter = gutter });
            seat.Pins = pins;
            int score = TotalScore(lane, seat);
            foreach (Player to in lane.Players) { s2c.NotifyPlayResult(to.Host, ctx, seat.PID, score, fall, pins, gutter); }
            if (lane.Mode != CommonDefine.GameMode.Single && !seat.Auto) { MissionBall(seat, frame); }

            bool isFrameOver = IsFrameOver(lane, seat);
            if (isFrameOver)
            {
                if (lane.Seats.All(s => s.Frames.Count == lane.MaxFrame && IsFrameOver(lane, s)))
                {
                    EndGame(lane, BowlingKingCommon.eLaneEndType.eLaneEndType_ShowDown, null);
                    return;
                }
                lane.Turn = (lane.Turn + 1) % lane.Seats.Count;
            }
            foreach (Player to in lane.Players) { s2c.NotifyNextPlayer(to.Host, ctx, lane.Seats[lane.Turn].PID); }
            NextTurn(lane, isFrameOver);
        }

        /// <summary>Mission types 1 (strikes) and 2 (spares) count as they happen.</summary>
        void MissionBall(Seat seat, List<Ball> frame)
        {
            Dictionary<string, string> mission = GameTables.Row("_RefMission", "ID", seat.Player.Mission);
            long type = mission.Num("MissionType");
            bool strike = frame[frame.Count - 1].Clear && (frame.Count == 1 || frame[frame.Count - 2].Clear);
            bool spare = frame[frame.Count - 1].Clear && !strike;
            if (((type == 1 && strike) || (type == 2 && spare)) && seat.Player.MissionProgress < mission.Num("Value"))
            {
                seat.Player.MissionProgress++;
                bool done = seat.Player.MissionProgress == mission.Num("Value");
                s2c.NotifyMissionProgress(seat.Player.Host, ctx, seat.Player.MissionProgress, done);
                if (done) { PayMission(seat.Player); }
            }
        }

        void PayMission(Player p)
        {
            Account a = Accounts[p.UID];
            a.MissionClears++;
            Dictionary<string, string> row = GameTables.Row("_RefMission_Reward", "Sequence", a.MissionClears);
            if (row != null) { Credit(p, a, row.Num("RewardType"), (int)row.Num("ItemID"), row.Num("Amount")); }
        }

        /// <summary>
        /// The higher score wins (0: a draw; single games have no winner). Each player paid the entry;
        /// the winner takes the pot less the stage's RentalFee, a draw gives the entries back. A player
        /// who left loses (winner given). Exp is the score; a level-up pays its _RefActorLevelInfo row.
        /// </summary>
        void EndGame(Lane lane, BowlingKingCommon.eLaneEndType endType, Seat winner)
        {
            bool single = lane.Mode == CommonDefine.GameMode.Single;
            Dictionary<Seat, int> scores = lane.Seats.ToDictionary(s => s, s => TotalScore(lane, s));
            if (winner == null && !single)
            {
                int best = scores.Values.Max();
                if (scores.Values.Count(v => v == best) == 1) { winner = scores.First(s => s.Value == best).Key; }
            }
            long pot = (long)(lane.Entry * lane.Seats.Count * (100 - lane.Stage.Num("RentalFee")) / 100.0 + 0.1);
            foreach (Seat seat in lane.Seats.Where(x => !x.Auto))
            {
                Player p = seat.Player;
                Account a = Accounts[p.UID];
                int score = scores[seat];
                if (single && endType == BowlingKingCommon.eLaneEndType.eLaneEndType_ShowDown)
                {
                    Rank rank = Roll(p, RankingType.Single);
                    if (lane.Stage.Num("RankingStageType") == (long)RankingStageType.Stage1) { rank.Stage1 = Math.Max(rank.Stage1, score); }
                    else { rank.Stage2 = Math.Max(rank.Stage2, score); }
                    rank.Score = rank.Stage1 + rank.Stage2;
                    rank.Games++;
                    Credit(p, a, Reward(GameTables.Rows("_RefRankingSingleRewardInfo").FirstOrDefault(r => r.Num("FreeSet") == 1 && r.Num("ConditionValueByMin") == 0)));
                }
                else if (!single)
                {
                    a.Chip += winner == null ? 0 : winner == seat ? pot - lane.Entry : -lane.Entry;
                    Rank rank = Roll(p, RankingType.Multi);
                    rank.Games++;
                    if (winner == seat) { rank.Score += pot; }
                    string result = winner == null ? "a21" : winner == seat ? "a19" : "a20";
                    a.Stats[result] = a.Stats.GetValueOrDefault(result) + 1;
                    a.Stats["a17"] = a.Stats.GetValueOrDefault("a17") + seat.Frames.Sum(f => f.Count > 0 && f[0].Clear ? 1 : 0);
                    a.Stats["a18"] = a.Stats.GetValueOrDefault("a18") + seat.Frames.Sum(f => f.Count > 1 && !f[0].Clear && f[1].Clear ? 1 : 0);
                    a.Stats["a32"] = Math.Max(a.Stats.GetValueOrDefault("a32"), BestCombo(seat));
                    a.Stats["a33"] = a.Stats.GetValueOrDefault("a33") + (DateTime.Now - lane.Started).TotalMinutes;
                    a.WinStreak = winner == seat ? a.WinStreak + 1 : 0;
                    a.BestWinStreak = Math.Max(a.BestWinStreak, a.WinStreak);
                    MissionEnd(seat, winner == seat, score);
                }
                a.Exp += score;
                for (Dictionary<string, string> level; (level = GameTables.Row("_RefActorLevelInfo", "Level", a.Level)) != null
                    && GameTables.Row("_RefActorLevelInfo", "Level", a.Level + 1) != null && a.Exp >= level.Num("CurLevelMaxExp");)
                {
                    a.Exp -= (int)level.Num("CurLevelMaxExp");
                    a.Level++;
                    Dictionary<string, string> reward = GameTables.Row("_RefActorLevelInfo", "Level", a.Level);
                    a.Chip += reward.Num("Reward_Chip");
                    a.Cash += reward.Num("Reward_Gold");
                    a.Ticket += (int)reward.Num("Reward_Ticket");
                }
            }
            // Sent once every rank counts this game.
            foreach (Seat seat in lane.Seats.Where(x => !x.Auto))
            {
                Player p = seat.Player;
                SendActor(p, Accounts[p.UID]);
                s2c.NotifyMyRankingInfo(p.Host, ctx, RankingInfo(p, single ? RankingType.Single : RankingType.Multi));
                s2c.NotifyGameResult(p.Host, ctx, endType, winner == null ? 0 : winner.PID, lane.Stage.Num("EntryFee"));
            }
            lane.IsOver = true;
            if (single || lane.Seats.Count < 2)
            {
                Close(lane, false);
                return;
            }
            // Both stay for a rematch until RebattleWaittingPeriod runs out.
            Broadcast(lane, BKNetwork.LaneState.WaitPlayer);
            After(lane, GameTables.Config("RebattleWaittingPeriod"), () =>
            {
                foreach (Player to in lane.Players) { s2c.NotifyExpiredReBattleWaittingTime(to.Host, ctx); }
                Close(lane, false);
            });
        }

        /// <summary>The most strikes in a row (a strike: every pin down by the first ball of a frame or after a strike in the last).</summary>
        static int BestCombo(Seat seat)
        {
            int run = 0, best = 0;
            foreach (List<Ball> f in seat.Frames)
            {
                for (int i = 0; i < f.Count; i++) { best = Math.Max(best, run = f[i].Clear && (i == 0 || f[i - 1].Clear) ? run + 1 : 0); }
            }
            return best;
        }

        /// <summary>Mission types 3 (a win scoring at least Value) and 4 (no gutter) are decided at the end.</summary>
        void MissionEnd(Seat seat, bool isWin, int score)
        {
            Dictionary<string, string> mission = GameTables.Row("_RefMission", "ID", seat.Player.Mission);
            long type = mission.Num("MissionType");
            bool done = (type == 3 && isWin && score >= long.Parse(mission["Value"])) || (type == 4 && !seat.Frames.Any(f => f.Any(b => b.Gutter)));
            if (done)
            {
                s2c.NotifyMissionProgress(seat.Player.Host, ctx, 1, true);
                PayMission(seat.Player);
            }
        }

        void ReBattle(Player p, Account a)
        {
            Lane lane = p.Lane;
            if (lane == null || !lane.IsOver || lane.State != BKNetwork.LaneState.WaitPlayer) { return; }
            lane.Seats.First(s => s.Player == p).Done = true;
            foreach (Player to in lane.Players) { s2c.ReBattleAck(to.Host, ctx, a.PID); }
            if (lane.Seats.All(s => s.Done || s.Auto)) { StartAction(lane); }
        }

        /// <summary>Buying uses it at once for the _RefInGameShop price; otherwise one owned item is used.</summary>
        void UseItem(Player p, Account a, CommonDefine.InGameItem item, bool isPurchase)
        {
            Lane lane = p.Lane;
            int id = (int)item;
            int owned = a.Items.GetValueOrDefault(id);
            Dictionary<string, string> shop = GameTables.Row("_RefInGameShop", "ItemID", id);
            bool ok = lane != null && lane.State == BKNetwork.LaneState.Game
                && (isPurchase ? shop != null && a.Pay(shop.Num("CostType"), shop.Num("Cost")) : owned > 0);
            if (ok && !isPurchase) { a.Items[id] = --owned; }
            if (isPurchase) { SendActor(p, a); }
            foreach (Player to in ok ? lane.Players : new[] { p }) { s2c.UseItemAck(to.Host, ctx, a.PID, ok, id, owned); }
        }

        /// <summary>
        /// Single game, RewindMaxCount times, from frame RewindPossibleFrame on: for RollbackFrameCostAmount
        /// the last frame bowled is played again. The answer is that frame's 0-based index (the frames kept).
        /// </summary>
        void RollBackFrame(Player p, Account a)
        {
            Lane lane = p.Lane;
            Seat seat = lane == null || lane.State != BKNetwork.LaneState.Game || lane.IsOver ? null : lane.Seats.First(s => s.Player == p);
            int kept = seat == null ? -1 : seat.Frames.FindLastIndex(f => f.Count > 0);
            bool ok = kept >= 0 && seat.Rewinds < GameTables.Config("RewindMaxCount") && seat.Frames.Count >= GameTables.Config("RewindPossibleFrame")
                && a.Pay(GameTables.Config("RollbackFrameCostType"), GameTables.Config("RollbackFrameCostAmount"));
            if (ok)
            {
                seat.Rewinds++;
                seat.Frames.RemoveRange(kept, seat.Frames.Count - kept);
                NextTurn(lane, true);
                SendActor(p, a);
            }
            s2c.RollBackFrameAck(p.Host, ctx, ok, kept);
        }

        /// <summary>The bowler's ball took the question box: a random _RefQuestionBoxItem row is credited and shown to the lane.</summary>
        void QuestionBox(Player p, Account a)
        {
            if (p.Lane == null || p.Lane.State != BKNetwork.LaneState.Game) { return; }
            List<Dictionary<string, string>> rows = GameTables.Rows("_RefQuestionBoxItem");
            Dictionary<string, string> row = rows[random.Next(rows.Count)];
            // Indexed by QuestionBoxType; the tilt reverse credits nothing.
            CommonDefine.RewardCostType[] costType = { CommonDefine.RewardCostType.Invalid, CommonDefine.RewardCostType.Gold, CommonDefine.RewardCostType.Chip,
                CommonDefine.RewardCostType.Ticket, CommonDefine.RewardCostType.ConsumeItem, CommonDefine.RewardCostType.Invalid };
            Credit(p, a, (long)costType[row.Num("Type")], (int)row.Num("ItemID"), row.Num("Amount"));
            SendActor(p, a);
            foreach (Player to in p.Lane.Players) { s2c.QuestionBoxAck(to.Host, ctx, a.PID, (int)row.Num("ID")); }
        }

        /// <summary>
        /// Leaving in the middle of a game loses it. Whoever stays learns who left and finds the lane
        /// gone (state None); a challenge not yet answered is withdrawn from the invited player.
        /// </summary>
        void LeaveLane(Player p, bool tellLeaver)
        {
            Lane lane = p.Lane;
            if (lane == null) { return; }
            Seat seat = lane.Seats.First(s => s.Player == p);
            if (lane.State == BKNetwork.LaneState.Game && !lane.IsOver)
            {
                EndGame(lane, 0, lane.Seats.FirstOrDefault(s => s != seat));
            }
            if (lane.Invited != null && PlayerOf(lane.Invited).Session != null)
            {
                s2c.NotifyCancelFriendBattle(PlayerOf(lane.Invited).Host, ctx);
            }
            lane.Seats.Remove(seat);
            p.Lane = null;
            if (tellLeaver) { s2c.NotifyLaneState(p.Host, ctx, BKNetwork.LaneState.None); }
            foreach (Player to in lane.Players) { s2c.NotifyLeavePlayer(to.Host, ctx, seat.PID); }
            Close(lane);
        }

        /// <summary>Ends the lane; its players are told the state None unless quiet.</summary>
        void Close(Lane lane, bool tell = true)
        {
            StopTimer(lane);
            foreach (Player p in lane.Players.ToList())
            {
                p.Lane = null;
                if (tell) { s2c.NotifyLaneState(p.Host, ctx, BKNetwork.LaneState.None); }
            }
            lane.Seats.Clear();
        }
    }
}
