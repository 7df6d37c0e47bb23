// Stand-in for the game server's game side (not here): login, economy, rewards, friends and rankings over the game's RMIs, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Nettention.Proud;
using MelmeRen;

namespace StandIn.Server
{
    /// <summary>What the game server keeps of a player besides the web account.</summary>
    public class Player
    {
        public string UID;
        /// <summary>null while offline.</summary>
        public Session Session;
        public string Country = "us";
        public DateTime LastLogin;
        public readonly HashSet<string> Friends = new HashSet<string>();
        /// <summary>Players who asked to become this player's friend.</summary>
        public readonly HashSet<string> Requests = new HashSet<string>();
        public readonly HashSet<string> Blocked = new HashSet<string>();
        public readonly Dictionary<RankingType, Rank> Ranks = new Dictionary<RankingType, Rank>();
        /// <summary>The last finished season's rank, until its rewards are paid.</summary>
        public readonly Dictionary<RankingType, Rank> Finished = new Dictionary<RankingType, Rank>();
        /// <summary>Single stage id -> games played this season (the entry fee grows with it).</summary>
        public readonly Dictionary<int, int> StagePlays = new Dictionary<int, int>();
        /// <summary>A rewarded video paid the next single game (VideoComplete).</summary>
        public bool FreeEntry;
        public Lane Lane;
        public int Mission, MissionProgress;

        public HostID Host { get { return Session == null ? HostID.HostID_None : Session.HostID; } }
    }

    public class Rank
    {
        public int Season;
        /// <summary>Multi: chips won this season; single: Stage1 + Stage2.</summary>
        public long Score, Stage1, Stage2;
        public int Games;
    }

    /// <summary>
    /// The game server's side of each RMI. Handlers run one at a time (the server's lock), and take
    /// the web account store's lock around their work.
    /// </summary>
    public partial class BowlingServer
    {
        public const int FriendBusy = 1801;
        static readonly RmiContext ctx = RmiContext.SecureReliableSend;
        static readonly DateTime seasonEpoch = new DateTime(2024, 1, 1);   // a Monday

        readonly GameServer server;
        readonly BowlingS2C.Proxy s2c;
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Random random = new Random();

        public BowlingServer(GameServer server, BowlingS2C.Proxy s2c, BowlingC2S.Stub c2s)
        {
            this.server = server;
            this.s2c = s2c;
            c2s.LoginReq = (r, uid) => Login(server.SessionOf(r), uid);
            BindEconomy(c2s);
            BindFriends(c2s);
            BindRanking(c2s);
            BindLanes(c2s);
        }

        Dictionary<string, Account> Accounts { get { return server.Accounts; } }

        /// <summary>Runs f for the logged-in player of the remote, under the account store's lock.</summary>
        void Do(HostID remote, Action<Player, Account> f)
        {
            Session session = server.SessionOf(remote);
            Player p;
            if (session == null || session.UID == null || !players.TryGetValue(session.UID, out p)) { return; }
            lock (Accounts) { f(p, Accounts[p.UID]); }
        }

        public Player PlayerOf(string uid)
        {
            Player p;
            if (!players.TryGetValue(uid, out p)) { players[uid] = p = new Player { UID = uid }; }
            return p;
        }

        static string Nick(Account a) { return string.IsNullOrEmpty(a.FacebookName) ? a.UID : a.FacebookName; }

        #region Login
        void Login(Session session, string uid)
        {
            bool known;
            lock (Accounts) { known = Accounts.ContainsKey(uid); }
            if (session == null || !known)
            {
                if (session != null) { s2c.LoginAck(session.HostID, ctx, false, 0, ""); }
                return;
            }
            Player p = PlayerOf(uid);
            if (p.Session != null && p.Session != session)
            {
                s2c.NotifyServerMessage(p.Host, ctx, "Login", "This account logged in on another device.");
                p.Session.UID = null;
            }
            session.UID = uid;
            p.Session = session;
            p.LastLogin = DateTime.Now;
            lock (Accounts)
            {
                // A new session starts outside any lane (an earlier one may have left the player in one).
                LeaveLane(p, false);
                foreach (RankingType type in new[] { RankingType.Single, RankingType.Multi })
                {
                    Roll(p, type);
                    s2c.NotifySeasonInfo(p.Host, ctx, type, Season(type), (long)(SeasonEnd(type) - DateTime.Now).TotalSeconds, 1);
                    s2c.NotifyMyRankingInfo(p.Host, ctx, RankingInfo(p, type));
                    PayFinishedSeason(p, Accounts[uid], type);
                }
                s2c.NotifyStagePlayCnt(p.Host, ctx, new Dictionary<int, int>(p.StagePlays));
                // The title has no friend step, so the list comes with the login.
                s2c.FriendListAck(p.Host, ctx, FriendList(p));
                TellFriends(p);
            }
            // Last, so that the client has the rankings once it is logged in.
            s2c.LoginAck(p.Host, ctx, true, DateTime.Now.Ticks, p.Country);
        }

        /// <summary>The session ended for good (closed, or not resumed in time): the player is offline.</summary>
        public void SessionEnded(Session session)
        {
            Player p;
            if (session.UID == null || !players.TryGetValue(session.UID, out p) || p.Session != session) { return; }
            lock (Accounts)
            {
                LeaveLane(p, false);
                p.Session = null;
                TellFriends(p);
            }
        }

        void SendActor(Player p, Account a)
        {
            s2c.NotifyActorData(p.Host, ctx, a.Level, a.Exp, a.Cash, a.Chip, a.Ticket, a.LadderPoint);
        }
        #endregion

        #region Economy
        /// <summary>Credits a CommonDefine.RewardCostType reward and tells the client.</summary>
        void Credit(Player p, Account a, long costType, int itemId, long amount)
        {
            switch (costType)
            {
                case (long)CommonDefine.RewardCostType.Chip: a.Chip += amount; break;
                case (long)CommonDefine.RewardCostType.Gold: a.Cash += amount; break;
                case (long)CommonDefine.RewardCostType.Ticket: a.Ticket += (int)amount; break;
                case (long)CommonDefine.RewardCostType.ConsumeItem:
                    a.Items[itemId] = a.Items.GetValueOrDefault(itemId) + (int)amount;
                    s2c.NotifyItemCount(p.Host, ctx, (CommonDefine.InGameItem)itemId, a.Items[itemId]);
                    break;
                case (long)CommonDefine.RewardCostType.Ball: a.Balls.TryAdd(itemId, false); break;
            }
        }

        /// <summary>A MelmeRen.RewardType reward (ranking, roulette).</summary>
        void Credit(Player p, Account a, CReward reward)
        {
            switch (reward.Type)
            {
                case RewardType.Chip: Credit(p, a, (long)CommonDefine.RewardCostType.Chip, 0, reward.Value); break;
                case RewardType.Cash: Credit(p, a, (long)CommonDefine.RewardCostType.Gold, 0, reward.Value); break;
                case RewardType.Ticket: Credit(p, a, (long)CommonDefine.RewardCostType.Ticket, 0, reward.Value); break;
                case RewardType.Item: Credit(p, a, (long)CommonDefine.RewardCostType.ConsumeItem, reward.Key, reward.Value); break;
                case RewardType.Ball: Credit(p, a, (long)CommonDefine.RewardCostType.Ball, reward.Key, reward.Value); break;
            }
        }

        static CReward Reward(Dictionary<string, string> row)
        {
            if (row == null) { return new CReward(); }
            return new CReward { Type = Enum.Parse<RewardType>(row["RewardType"]), Key = (int)row.Num("RewardKey"), Value = (int)row.Num("RewardValue") };
        }

        void BindEconomy(BowlingC2S.Stub c2s)
        {
            c2s.PlaySlotMachineReq = (r, ticketType) => Do(r, (p, a) => PlaySlotMachine(p, a, ticketType));
            c2s.ReqeuestRouletteStart = (r) => Do(r, PlayRoulette);
            c2s.CollectChipReq = (r, type) => Do(r, (p, a) => CollectChip(p, a, type));
            c2s.RefreshActorDataReq = (r, types) => Do(r, (p, a) =>
            {
                SendActor(p, a);
                foreach (KeyValuePair<int, int> item in a.Items) { s2c.NotifyItemCount(p.Host, ctx, (CommonDefine.InGameItem)item.Key, item.Value); }
            });
            c2s.BuyInGameEquipBallReq = (r, id) => Do(r, (p, a) => BuyEquip(p, a, true, id));
            c2s.BuyInGameEquipPinReq = (r, id) => Do(r, (p, a) => BuyEquip(p, a, false, id));
            c2s.ChangeInGameEquipBallReq = (r, pid, id) => Do(r, (p, a) => ChangeEquip(p, a.Balls, id, true));
            c2s.ChangeInGameEquipPinReq = (r, pid, id) => Do(r, (p, a) => ChangeEquip(p, a.Pins, id, false));

            c2s.NotifyFacebookLogin = (r, fbId, name) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.FacebookLogin));
            c2s.NotifyFacebookLikeIt = (r) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.FacebookLikeIt));
            c2s.NotifyFacebookFeedMsg = (r) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.FacebookFeedMsg));
            c2s.NotifyTwitterLogin = (r) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.TwitterLogin));
            c2s.NotifyADReward = (r) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.Advertisement));
            c2s.NotifyRate = (r) => Do(r, (p, a) => PayReward(p, a, CommonDefine.RewardType.Rate));
            c2s.NotifyADReward_CSItem = (r) => Do(r, (p, a) =>
            {
                // The item video pays one size-up item.
                Credit(p, a, (long)CommonDefine.RewardCostType.ConsumeItem, (int)CommonDefine.InGameItem.SizeUp, 1);
                s2c.NotifyPayReward(p.Host, ctx, CommonDefine.RewardType.Advertisement, CommonDefine.RewardCostType.ConsumeItem, (int)CommonDefine.InGameItem.SizeUp, 1);
            });
            c2s.NotifyFacebookInviteFriends = (r, ids) => Do(r, (p, a) =>
            {
                foreach (string id in ids) { if (!a.InvitedFriends.Contains(id)) a.InvitedFriends.Add(id); }
                // InviteFriends_3 .. _40 are paid once the invite count reaches them.
                int[] needed = { 3, 5, 10, 20, 30, 40 };
                for (int i = 0; i < needed.Length; i++)
                {
                    if (a.InvitedFriends.Count >= needed[i]) { PayReward(p, a, (CommonDefine.RewardType)(i + 1)); }
                }
            });
            c2s.NotifyTwitterFeedMsg = (r, type) => Do(r, (p, a) => PayPeriodic(p, a, (CommonDefine.PeriodicRewardType)type));
            c2s.VideoComplete = (r) => Do(r, (p, a) => p.FreeEntry = true);
            c2s.CompleteAchievementReq = (r, id) => Do(r, (p, a) =>
            {
                if (a.Achievements.Contains(id)) { return; }
                a.Achievements.Add(id);
                // The client credited the reward itself; the store follows.
                Dictionary<string, string> row = GameTables.Row("_RefAchievement", "ID", id);
                if (row != null) { Credit(p, a, row.Num("RewardType"), (int)row.Num("RewardItemID"), row.Num("RewardAmount")); }
            });
            c2s.ChangeOptionReq = (r, id, setting) => Do(r, (p, a) => a.Options[id] = setting);
        }

        /// <summary>
        /// The server draws the line (a pay-table row of the ticket type) and the bonus multiplier
        /// (weighted by WinRatio); the spin costs the type's tickets, or the free spin.
        /// </summary>
        void PlaySlotMachine(Player p, Account a, CommonDefine.SlotMachineTicketType ticketType)
        {
            Dictionary<string, string> bonusRow = GameTables.Row("_RefSlotMachine_ExtraMultiple", "TicketType", (int)ticketType);
            List<Dictionary<string, string>> lines = GameTables.Rows("_RefSlotMachine_Probability").Where(row => row.Num("TicketType") == (int)ticketType).ToList();
            int tickets = bonusRow == null ? 0 : (int)bonusRow.Num("TicketCount");
            bool free = ticketType == CommonDefine.SlotMachineTicketType.Free;
            if (bonusRow == null || lines.Count == 0 || (free ? !a.CanPlayFreeSlot : a.Ticket < tickets))
            {
                s2c.PlaySlotMachineAck(p.Host, ctx, false, 1, ticketType, 0, 0, 0);
                return;
            }
            if (free) { a.CanPlayFreeSlot = false; } else { a.Ticket -= tickets; }

            Dictionary<string, string> line = lines[random.Next(lines.Count)];
            int draw = random.Next((int)Enumerable.Range(1, 10).Sum(i => bonusRow.Num("WinRatio" + i)));
            int bonus = 1;
            for (int i = 1; i <= 10; i++)
            {
                draw -= (int)bonusRow.Num("WinRatio" + i);
                if (draw < 0) { bonus = (int)bonusRow.Num("Multiple" + i); break; }
            }
            int basePrize = (int)line.Num("BasePrize");
            a.Chip += (long)basePrize * bonus;
            a.Stats["a38"] = a.Stats.GetValueOrDefault("a38") + 1;
            a.Stats["a39"] = a.Stats.GetValueOrDefault("a39") + (long)basePrize * bonus;
            SendActor(p, a);
            s2c.PlaySlotMachineAck(p.Host, ctx, true, 0, ticketType, (int)line.Num("ID"), basePrize, bonus);
        }

        /// <summary>A spin costs Roulette_SubtractingTheCount cash and pays one row of _RefRouletteRewardInfo.</summary>
        void PlayRoulette(Player p, Account a)
        {
            if (!a.Pay((long)CommonDefine.CostType.Cash, GameTables.Config("Roulette_SubtractingTheCount")))
            {
                s2c.RouletteStartAck(p.Host, ctx, 0, new CReward());
                return;
            }
            List<Dictionary<string, string>> rows = GameTables.Rows("_RefRouletteRewardInfo");
            CReward reward = Reward(rows[random.Next(rows.Count)]);
            Credit(p, a, reward);
            SendActor(p, a);
            s2c.RouletteStartAck(p.Host, ctx, RouletteResultType.Successed, reward);
        }

        /// <summary>After the cool time the chips are free; before it they cost Collecting_CoolTimeReset_Cost.</summary>
        void CollectChip(Player p, Account a, CommonDefine.CollectType type)
        {
            if (type == CommonDefine.CollectType.After_CoolTime)
            {
                if (DateTime.UtcNow < a.NextCollect) { return; }
                a.Chip += GameTables.Config("Collecting_Reward");
            }
            else
            {
                if (!a.Pay(GameTables.Config("Collecting_CoolTimeReset_CostType"), GameTables.Config("Collecting_CoolTimeReset_Cost"))) { return; }
                a.Chip += GameTables.Config("Collecting_CoolTimeReset_Reward");
            }
            long coolTime = GameTables.Config("Collecting_CoolTime");
            a.NextCollect = DateTime.UtcNow.AddMilliseconds(coolTime);
            SendActor(p, a);
            s2c.CollectChipAck(p.Host, ctx, (int)(coolTime / 1000));
        }

        /// <summary>Below the shop row's BuyLevel the unlock price applies.</summary>
        void BuyEquip(Player p, Account a, bool isBall, int id)
        {
            Dictionary<string, string> row = isBall ? GameTables.Row("_RefBallShop", "RefBallID", id) : GameTables.Row("_RefPinShop", "RefPinID", id);
            string cost = isBall && row != null && a.Level < row.Num("BuyLevel") ? "Unlock" : "Buy";
            bool ok = row != null && a.Pay(row.Num(cost + "CostType"), row.Num(cost + "Cost"));
            if (ok) { (isBall ? a.Balls : a.Pins).TryAdd(id, false); }
            SendActor(p, a);
            if (isBall) { s2c.BuyInGameEquipBallAck(p.Host, ctx, ok, id); }
            else { s2c.BuyInGameEquipPinAck(p.Host, ctx, ok, id); }
        }

        void ChangeEquip(Player p, Dictionary<int, bool> owned, int id, bool isBall)
        {
            if (!owned.ContainsKey(id)) { return; }
            foreach (int key in owned.Keys.ToList()) { owned[key] = key == id; }
            int pid = Accounts[p.UID].PID;
            foreach (Player to in p.Lane == null ? new List<Player> { p } : p.Lane.Players)
            {
                if (isBall) { s2c.ChangeInGameEquipBallAck(to.Host, ctx, pid, id); }
                else { s2c.ChangeInGameEquipPinAck(to.Host, ctx, pid, id); }
            }
        }

        /// <summary>Pays a _RefReward row within its RewardCnt (0: no limit).</summary>
        void PayReward(Player p, Account a, CommonDefine.RewardType type)
        {
            Dictionary<string, string> row = GameTables.Row("_RefReward", "RewardType", (int)type);
            int paid = a.Rewards.GetValueOrDefault((int)type);
            if (row == null || (row.Num("RewardCnt") != 0 && paid >= row.Num("RewardCnt"))) { return; }
            a.Rewards[(int)type] = paid + 1;
            Credit(p, a, row.Num("RewardCostType"), (int)row.Num("RewardItemID"), row.Num("RewardCost"));
            SendActor(p, a);
            s2c.NotifyPayReward(p.Host, ctx, type, (CommonDefine.RewardCostType)row.Num("RewardCostType"), (int)row.Num("RewardItemID"), (int)row.Num("RewardCost"));
        }

        /// <summary>The periodic reward of the current sequence; the sequence starts again at 1 when the cycle is over.</summary>
        void PayPeriodic(Player p, Account a, CommonDefine.PeriodicRewardType type)
        {
            (int seq, DateTime next) state;
            if (!a.Periodic.TryGetValue((int)type, out state) || DateTime.UtcNow >= state.next)
            {
                long days = GameTables.Rows("_RefPeriodicReward").First(r => r.Num("RewardType") == (int)type).Num("RewardCycle");
                state = (1, DateTime.UtcNow.AddDays(days));
            }
            Dictionary<string, string> row = GameTables.Rows("_RefPeriodicReward").FirstOrDefault(r => r.Num("RewardType") == (int)type && r.Num("RewardSequence") == state.seq);
            if (row == null) { return; }
            a.Periodic[(int)type] = (state.seq + 1, state.next);
            Credit(p, a, row.Num("RewardCostType"), (int)row.Num("RewardItemID"), row.Num("RewardCost"));
            SendActor(p, a);
            s2c.NotifyPayPeriodicReward(p.Host, ctx, type, (int)(state.next - DateTime.UtcNow).TotalSeconds,
                (CommonDefine.RewardCostType)row.Num("RewardCostType"), (int)row.Num("RewardCost"), (int)row.Num("RewardItemID"));
        }
        #endregion

        #region Friends
        CFriendInfo FriendInfo(Player of, Player seenBy)
        {
            Account a = Accounts[of.UID];
            return new CFriendInfo
            {
                UserUID = of.UID, UserPID = a.PID, FriendType = 0, FacebookUID = a.FacebookID, CountryCode = of.Country,
                IsAccept = seenBy.Friends.Contains(of.UID), IsBlocked = seenBy.Blocked.Contains(of.UID), IsOnline = of.Session != null,
                LastLoginTime = of.LastLogin.Ticks,
            };
        }

        /// <summary>The friends (accepted) and the requests to this player.</summary>
        List<CFriendInfo> FriendList(Player p)
        {
            return p.Friends.Concat(p.Requests).Select(uid => FriendInfo(PlayerOf(uid), p)).ToList();
        }

        /// <summary>Friends online see this player's new state (online, offline).</summary>
        void TellFriends(Player p)
        {
            foreach (string uid in p.Friends)
            {
                Player friend = PlayerOf(uid);
                if (friend.Session != null) { s2c.NotifyFriendInfo(friend.Host, ctx, FriendInfo(p, friend)); }
            }
        }

        void BindFriends(BowlingC2S.Stub c2s)
        {
            c2s.RequestFriendList = (r) => Do(r, (p, a) => s2c.FriendListAck(p.Host, ctx, FriendList(p)));
            c2s.InviteInGameFriendReq = (r, pid) => Do(r, (p, a) =>
            {
                Account other = Accounts.Values.FirstOrDefault(x => x.PID == pid);
                if (other == null || other.UID == p.UID) { return; }
                Player target = PlayerOf(other.UID);
                if (!target.Friends.Contains(p.UID) && target.Requests.Add(p.UID) && target.Session != null)
                {
                    s2c.NotifyFriendInfo(target.Host, ctx, FriendInfo(p, target));
                }
                s2c.InviteInGameFriendAck(p.Host, ctx, Nick(other), pid);
            });
            c2s.AcceptInviteInGameFriendReq = (r, uid, pid) => Do(r, (p, a) =>
            {
                if (!p.Requests.Remove(uid)) { return; }
                Player other = PlayerOf(uid);
                p.Friends.Add(uid);
                other.Friends.Add(p.UID);
                other.Requests.Remove(p.UID);
                s2c.NotifyFriendInfo(p.Host, ctx, FriendInfo(other, p));
                if (other.Session != null) { s2c.NotifyFriendInfo(other.Host, ctx, FriendInfo(p, other)); }
            });
            c2s.RefuseInviteInGameFriendReq = (r, uid, pid) => Do(r, (p, a) =>
            {
                if (p.Requests.Remove(uid)) { s2c.NotifyDeleteFriend(p.Host, ctx, uid); }
            });
            c2s.BlockFriendReq = (r, uid) => Do(r, (p, a) => { p.Blocked.Add(uid); s2c.NotifyFriendInfo(p.Host, ctx, FriendInfo(PlayerOf(uid), p)); });
            c2s.UnBlockFriendReq = (r, uid) => Do(r, (p, a) => { p.Blocked.Remove(uid); s2c.NotifyFriendInfo(p.Host, ctx, FriendInfo(PlayerOf(uid), p)); });
            c2s.ReqeuestSearchPlayer = (r, text) => Do(r, (p, a) =>
            {
                List<CSearchPlayerInfo> found = Accounts.Values
                    .Where(x => x.UID != p.UID && (x.UID.Contains(text) || Nick(x).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Take(20).Select(x => new CSearchPlayerInfo { UserPID = x.PID, UserUID = x.UID, Nick = Nick(x) }).ToList();
                s2c.SearchPlayerAck(p.Host, ctx, found);
            });
            c2s.RequestOnlineFriendStageInfo = (r) => Do(r, (p, a) =>
            {
                Dictionary<int, List<string>> stages = new Dictionary<int, List<string>>();
                foreach (Player friend in p.Friends.Select(PlayerOf).Where(f => f.Session != null && f.Lane != null))
                {
                    if (!stages.ContainsKey(friend.Lane.StageId)) { stages[friend.Lane.StageId] = new List<string>(); }
                    stages[friend.Lane.StageId].Add(friend.UID);
                }
                s2c.NotifyOnlineFriendStageInfo(p.Host, ctx, stages);
            });
            c2s.StageUserCntReq = (r) => Do(r, (p, a) =>
            {
                Dictionary<int, int> counts = GameTables.Rows("_RefStage").Select(s => (int)s.Num("ID")).Distinct().ToDictionary(id => id, id => 0);
                foreach (Player other in players.Values.Where(x => x.Session != null && x.Lane != null)) { counts[other.Lane.StageId]++; }
                s2c.StageUserCntAck(p.Host, ctx, counts);
            });
        }
        #endregion

        #region Ranking
        /// <summary>Single: a daily season; multi: a weekly one (from Monday).</summary>
        static int Season(RankingType type)
        {
            int days = (int)(DateTime.Now - seasonEpoch).TotalDays;
            return type == RankingType.Single ? days + 1 : days / 7 + 1;
        }

        static DateTime SeasonEnd(RankingType type)
        {
            return seasonEpoch.AddDays(type == RankingType.Single ? Season(type) : Season(type) * 7);
        }

        /// <summary>Starts the player's rank for the current season, keeping a finished one that was played for its rewards.</summary>
        Rank Roll(Player p, RankingType type)
        {
            Rank rank;
            if (p.Ranks.TryGetValue(type, out rank) && rank.Season == Season(type)) { return rank; }
            if (rank != null && rank.Games > 0) { p.Finished[type] = rank; }
            if (type == RankingType.Single) { p.StagePlays.Clear(); }
            return p.Ranks[type] = new Rank { Season = Season(type) };
        }

        /// <summary>1 + the players of that season with a higher score.</summary>
        int Position(Player p, RankingType type, Rank rank)
        {
            return 1 + players.Values.Count(o => o != p && new[] { o.Ranks.GetValueOrDefault(type), o.Finished.GetValueOrDefault(type) }
                .Any(x => x != null && x.Season == rank.Season && x.Games > 0 && x.Score > rank.Score));
        }

        static byte Tier(RankingType type, Rank rank)
        {
            if (type != RankingType.Multi || rank.Games == 0) { return 0; }
            Dictionary<string, string> row = GameTables.Rows("_RefRankingTierInfo")
                .FirstOrDefault(r => r.Num("ConditionValueByMin") <= rank.Score && rank.Score <= r.Num("ConditionValueByMax"));
            return row == null ? (byte)0 : (byte)row.Num("Tier");
        }

        CRankingInfo RankingInfo(Player p, RankingType type)
        {
            Rank rank = Roll(p, type);
            return new CRankingInfo
            {
                Type = type, State = rank.Games > 0 ? RankingState.Started : RankingState.Unregistered, Tier = Tier(type, rank),
                Ranking = rank.Games > 0 ? Position(p, type, rank) : 0, Score = rank.Score, Score_Stage1 = rank.Stage1, Score_Stage2 = rank.Stage2,
            };
        }

        /// <summary>Pays the finished season's ranking (and multi tier) rewards once and tells the client how it ended.</summary>
        void PayFinishedSeason(Player p, Account a, RankingType type)
        {
            Rank rank;
            if (!p.Finished.Remove(type, out rank)) { return; }
            int position = Position(p, type, rank);
            IEnumerable<Dictionary<string, string>> rows = type == RankingType.Multi ? GameTables.Rows("_RefRankingRewardInfo")
                : GameTables.Rows("_RefRankingSingleRewardInfo").Where(r => r.Num("FreeSet") == 1 && r.Num("ConditionValueByMin") > 0);
            CRankingUserHistory history = new CRankingUserHistory
            {
                Type = type, Ranking = position,
                RankingReward = Reward(rows.FirstOrDefault(r => r.Num("ConditionValueByMin") <= position && position <= r.Num("ConditionValueByMax"))),
                TierReward = Reward(GameTables.Row("_RefRankingTierInfo", "Tier", Tier(type, rank))),
            };
            Credit(p, a, history.RankingReward);
            Credit(p, a, history.TierReward);
            SendActor(p, a);
            s2c.NotifyRankingHistory(p.Host, ctx, history);
        }

        void BindRanking(BowlingC2S.Stub c2s)
        {
            c2s.RequestRankingReward = (r) => Do(r, (p, a) =>
            {
                foreach (RankingType type in new[] { RankingType.Single, RankingType.Multi }) { Roll(p, type); PayFinishedSeason(p, a, type); }
            });
            c2s.RequestRankingList = (r, type, listType, start, end) => Do(r, (p, a) =>
            {
                IEnumerable<Player> who = players.Values.Where(o => Roll(o, type).Games > 0);
                if (listType == RankingListType.Country) { who = who.Where(o => o.Country == p.Country); }
                if (listType == RankingListType.Friend) { who = p.Friends.Select(PlayerOf).Append(p); }
                List<CRankingUserData> list = who.OrderByDescending(o => Roll(o, type).Score).Select((o, i) =>
                {
                    Account oa = Accounts[o.UID];
                    Rank rank = Roll(o, type);
                    return new CRankingUserData
                    {
                        UserPID = oa.PID, UserUID = o.UID, Nick = Nick(oa), CountryCode = o.Country, FacebookUID = oa.FacebookID, Ranking = i + 1,
                        Score = rank.Score, Tier = Tier(type, rank), Level = oa.Level, Exp = oa.Exp, TotalGame = rank.Games,
                    };
                }).Skip(start - 1).Take(end - start + 1).ToList();
                s2c.RankingListAck(p.Host, ctx, RankingListResultType.Successed, type, listType, list);
            });
        }
        #endregion
    }
}
