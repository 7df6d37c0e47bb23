// Stand-in for the game's web server (not here): answers BKApi's calls and the in-app receipt steps from an account store it keeps, and serves the data tables as patch files, the notice list, images and asset bundles, over HttpListener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace StandIn.Server
{
    /// <summary>One player's account as the servers keep it (lock WebServer.Accounts to change it).</summary>
    public class Account
    {
        public string UID;
        public int PID;
        public int Level = 1, Exp, Ticket = 10, LadderPoint;
        public long Cash = 15, Chip = 3000;
        public string FacebookID = "", FacebookName = "";
        public bool CanPlayFreeSlot = true, IsADFree;
        public DateTime Registered = DateTime.UtcNow;
        public Dictionary<int, bool> Balls = new Dictionary<int, bool> { { 1, true } };    // ball id: equipped
        public Dictionary<int, bool> Pins = new Dictionary<int, bool> { { 1, true } };
        public Dictionary<int, int> Items = new Dictionary<int, int> { { (int)CommonDefine.InGameItem.SizeUp, 2 }, { (int)CommonDefine.InGameItem.NoGutter, 2 } };   // InGameItem: count
        public Dictionary<string, double> Stats = new Dictionary<string, double>();          // Login's statistics keys (a16...): value
        public Dictionary<int, int> Payments = new Dictionary<int, int>();                   // cash shop ID: times bought
        public DateTime NextCollect;                                                         // UTC time the free chips can be collected
        public Dictionary<int, int> Rewards = new Dictionary<int, int>();                    // CommonDefine.RewardType: times paid
        public Dictionary<int, (int seq, DateTime next)> Periodic = new Dictionary<int, (int, DateTime)>();   // PeriodicRewardType: next sequence, UTC time due (none = 1, now)
        public int MissionClears;
        public int WinStreak, BestWinStreak;                                                 // 1-on-1 wins in a row (a loss or a draw ends it), the most
        public List<int> Achievements = new List<int>();                                     // completed ids in clear order
        public Dictionary<int, string> Options = new Dictionary<int, string>();              // option id: setting
        public List<string> InvitedFriends = new List<string>();                             // Facebook ids
        /// <summary>Gifts waiting for the next login (GiftType, item id, value, message key); credited when delivered.</summary>
        public List<(int type, int item, long value, string message)> Gifts = new List<(int, int, long, string)>
        {
            ((int)CommonDefine.GiftType.Chip, 0, 1000, "GiftBox_Message_Welcome"), ((int)CommonDefine.GiftType.Message, 0, 0, "GiftBox_Message_Notice"),
        };

        /// <summary>Takes the cost in cash (CostType.Cash) or else in chips; false, taking nothing, when the account lacks it.</summary>
        public bool Pay(long costType, long cost)
        {
            if (costType == (long)CommonDefine.CostType.Cash) { if (Cash < cost) return false; Cash -= cost; }
            else { if (Chip < cost) return false; Chip -= cost; }
            return true;
        }
    }

    public class WebServer
    {
        public const int NotEnoughMoney = (int)CommonDefine.ResultCode.NotEnoughItemJewelPoint;
        const int Failed = 1;
        static readonly string[] statKeys = { "a16", "a17", "a18", "a19", "a20", "a21", "a22", "a23", "a24", "a26", "a30", "a31", "a32", "a33", "a34", "a36", "a37", "a38", "a39" };

        /// <summary>"http://127.0.0.1:port/": the first address and the login server the version check names.</summary>
        public readonly string Url;
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        /// <summary>VersionCheck: a client below this gets error 3 (update).</summary>
        public int MinClientVersion = 1;
        /// <summary>VersionCheck: an older client version gets the patch files, a newer one error 2 (reset). The served
        /// tables hold this server's address, so the version is taken from it and the tables' content.</summary>
        public int ResourceVersion;
        /// <summary>VersionCheck answers error 4 inside this UTC window.</summary>
        public DateTime MaintenanceBegin, MaintenanceEnd;
        public string MaintenanceText = "The lanes are being polished.";
        public int NoticeVersion = 1;
        /// <summary>The notice list: image URL, forced view, NoticeMove (the popup closes only through its Go button, so each notice leads somewhere).</summary>
        public List<(string url, bool forceView, int move)> Notices;

        readonly HttpListener listener = new HttpListener();
        readonly string gameIP;
        readonly int gamePort;
        readonly Dictionary<string, (string uid, string product)> tokens = new Dictionary<string, (string, string)>();
        readonly HashSet<string> transactions = new HashSet<string>();
        int lastPID;

        /// <summary>A port of 0 means a free one.</summary>
        public WebServer(int port, string gameIP, int gamePort)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            this.gameIP = gameIP;
            this.gamePort = gamePort;
            ResourceVersion = BitConverter.ToInt32(SHA256.HashData(Encoding.UTF8.GetBytes(Url + string.Concat(Directory.GetFiles(GameTables.Folder, "*.xml")
                .OrderBy(f => f).Select(f => f + File.ReadAllText(f))))), 0) & int.MaxValue | 1;
            Notices = new List<(string, bool, int)> { (Url + "notice/1.png", false, (int)CommonDefine.NoticeMove.Shop_Special), (Url + "notice/2.png", true, (int)CommonDefine.NoticeMove.Shop_Ball) };
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            byte[] body = null;
            try
            {
                lock (Accounts)
                {
                    if (ctx.Request.HttpMethod == "POST")
                    {
                        // The body is the form field MSG; BKPacketEncryptor hands it on unchanged, so it is plain JSON.
                        string form = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        string msg = form.Split('&').Where(f => f.StartsWith("MSG=")).Select(f => WebUtility.UrlDecode(f.Substring(4))).FirstOrDefault();
                        Dictionary<string, object> reply = msg == null ? null : Call(path, JsonDocument.Parse(msg).RootElement);
                        body = reply == null ? null : JsonSerializer.SerializeToUtf8Bytes(reply);
                    }
                    else body = Get(path);
                }
            }
            catch (Exception e) { Console.Error.WriteLine("web server: " + path + ": " + e); }
            ctx.Response.StatusCode = body == null ? 404 : 200;
            if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        Dictionary<string, object> Call(string api, JsonElement q)
        {
            Account a;
            Accounts.TryGetValue(Str(q, "UID") ?? "", out a);
            switch (api)
            {
                case "VersionCheck": return VersionCheck(q);
                case "CheckUserType": return Reply(0, "c02", string.IsNullOrEmpty(Str(q, "UID")) ? (int)BowlingKingWebCommon.eUserType.eUserType_New
                    : a != null ? (int)BowlingKingWebCommon.eUserType.eUserType_Existing : 0);
                case "Registration": return Reply(0, "UID", NewAccount().UID);
                case "PromotionInfos":
                    return Reply(0, "CPM_PromotionInfo", new[] { new Dictionary<string, object> {
                        { "PromotionKey", "promotion_1" }, { "BeginTimeSpan", Seconds(DateTime.UtcNow.AddDays(-1)) }, { "EndTimeSpan", Seconds(DateTime.UtcNow.AddDays(7)) },
                        { "ClientToUrl", Url + "promotion/store" }, { "ClientToImageUrl", Url + "promotion/1.png" }, { "ClientToOpenStores", "0,1,2,3" } } });
                case "Login": return a == null ? Reply(Failed) : Login(a);
                // The Facebook ID's account, linking it to this one when it has none; a different UID makes the client switch.
                case "LoginFacebook":
                case "SwitchAccount":
                    if (a == null) return Reply(Failed);
                    Account linked = Accounts.Values.FirstOrDefault(x => x.FacebookID != "" && x.FacebookID == Str(q, "FacebookID"));
                    if (linked == null) { linked = a; a.FacebookID = Str(q, "FacebookID"); a.FacebookName = Str(q, "FacebookName"); }
                    return Reply(0, "UID", linked.UID);
                case "BuyEquipBall":
                case "BuyEquipPin":
                    bool isBall = api == "BuyEquipBall";
                    Dictionary<string, string> row = GameTables.Rows(isBall ? "_RefBallShop" : "_RefPinShop").FirstOrDefault(r => r["CodeName"] == Str(q, "CodeName"));
                    if (a == null || row == null) return Reply(Failed);
                    string cost = Bool(q, "IsUnlock") ? "Unlock" : "Buy";
                    if (!a.Pay(Num(row, cost + "CostType"), Num(row, cost + "Cost"))) return Reply(NotEnoughMoney);
                    (isBall ? a.Balls : a.Pins).TryAdd((int)Num(row, isBall ? "RefBallID" : "RefPinID"), false);
                    return Reply(0, "a12", a.Cash, "a13", a.Chip);
                case "EquipBall": return a == null ? Reply(Failed) : Equip(a.Balls, (int)Num(q, "BallID"));
                case "EquipPin": return a == null ? Reply(Failed) : Equip(a.Pins, (int)Num(q, "PinID"));
                case "InAppStep1":
                    if (a == null) return Reply(Failed, "Result", false);
                    string token = Guid.NewGuid().ToString("N");
                    tokens[token] = (a.UID, Str(q, "ProductID"));
                    return Reply(0, "Result", true, "PurchaseToken", token);
                case "InAppFinal": return Validate(q);
            }
            return null;
        }

        Dictionary<string, object> VersionCheck(JsonElement q)
        {
            if (Num(q, "ClientVersion") < MinClientVersion) return Reply(3);
            if (DateTime.UtcNow >= MaintenanceBegin && DateTime.UtcNow < MaintenanceEnd)
                return Reply(4, "closedservertext", MaintenanceText, "closedserverbeginutctime", Seconds(MaintenanceBegin), "closedserverendutctime", Seconds(MaintenanceEnd));
            if (Num(q, "ResourceVersion") > ResourceVersion) return Reply(2);
            // Each table under the name its reader asks for (<Name>.xts); the client patches when its version is older.
            string[] files = Directory.GetFiles(GameTables.Folder, "*.xml").Select(f => Url + "tables/" + Path.ChangeExtension(Path.GetFileName(f), ".xts")).ToArray();
            return Reply(0, "loginserverurl", Url, "resourceversion", ResourceVersion, "servertype", 0, "arrresourcefileurl", files);
        }

        Account NewAccount()
        {
            while (Accounts.ContainsKey(CommonDefine.PIDToUID(++lastPID))) { }
            Account a = new Account { PID = lastPID, UID = CommonDefine.PIDToUID(lastPID) };
            Accounts[a.UID] = a;
            return a;
        }

        Dictionary<string, object> Login(Account a)
        {
            // Gifts are credited as they are delivered, so the amounts below hold them.
            foreach (var g in a.Gifts)
            {
                switch (g.type)
                {
                    case (int)CommonDefine.GiftType.Chip: a.Chip += g.value; break;
                    case (int)CommonDefine.GiftType.Gold: a.Cash += g.value; break;
                    case (int)CommonDefine.GiftType.Ticket: a.Ticket += (int)g.value; break;
                    case (int)CommonDefine.GiftType.ConsumeItem: a.Items[g.item] = a.Items.GetValueOrDefault(g.item) + (int)g.value; break;
                    case (int)CommonDefine.GiftType.Ball: a.Balls.TryAdd(g.item, false); break;
                }
            }
            var gifts = a.Gifts.Select(g => new Dictionary<string, object> { { "g01", g.type }, { "g02", g.item }, { "g03", g.value }, { "g04", g.message } }).ToList();
            a.Gifts.Clear();
            var oneTime = GameTables.Rows("_RefCashShop").Where(r => Num(r, "Repurchase") == 0 && a.Payments.ContainsKey((int)Num(r, "ID")));

            Dictionary<string, object> reply = Reply(0,
                "c06", a.PID, "a02", a.PID, "a10", a.Level, "a11", a.Exp, "a12", a.Cash, "a13", a.Chip, "a15", a.Ticket, "a14", a.LadderPoint,
                "a28", a.CanPlayFreeSlot, "a04", a.FacebookName, "a05", a.IsADFree,
                "a41", (long)(DateTime.UtcNow - a.Registered).TotalSeconds, "a27", Seconds(a.Registered), "a29", Math.Max(0, (long)(a.NextCollect - DateTime.UtcNow).TotalMilliseconds), "a35", a.InvitedFriends.Count,
                "arrballinvinfo", a.Balls.Select(b => new Dictionary<string, object> { { "d01", b.Key }, { "d02", b.Value } }).ToList(),
                "arrpininvinfo", a.Pins.Select(b => new Dictionary<string, object> { { "d01", b.Key }, { "d02", b.Value } }).ToList(),
                "arrconsumeinvinfo", a.Items.Select(i => new Dictionary<string, object> { { "d06", i.Key }, { "d07", i.Value } }).ToList(),
                "arrrewardinfo", a.Rewards.Select(r => new Dictionary<string, object> { { "d10", r.Key }, { "d11", r.Value } }).ToList(),
                "arrperiodicrewardinfo", a.Periodic.Select(p => new Dictionary<string, object> { { "d20", p.Key }, { "d21", p.Value.seq },
                    { "d22", Math.Max(0, (long)(p.Value.next - DateTime.UtcNow).TotalSeconds) } }).ToList(),
                "arrcompleteachievementinfo", a.Achievements.Select(id => new Dictionary<string, object> { { "d12", id } }).ToList(),
                "arrinvitedfbfriendsinfo", a.InvitedFriends.Select(id => new Dictionary<string, object> { { "a04", id } }).ToList(),
                "arronetimepurchaseinfo", oneTime.Select(r => new Dictionary<string, object> { { "ProductID", Num(r, "ID") } }).ToList(),
                "arrscheduledprodcutinfo", new object[0],
                "arrpaymenthistory", a.Payments.Select(p => new Dictionary<string, object> { { "ProductID", p.Key }, { "e01", p.Value } }).ToList(),
                "arrgiftboxinfo", gifts, "d24", a.MissionClears, "d25", 0, "c10", gameIP, "c11", gamePort,
                "arroptioninfo", a.Options.Select(o => new Dictionary<string, object> { { "d26", o.Key }, { "d27", o.Value } }).ToList());
            foreach (string key in statKeys) reply[key] = a.Stats.GetValueOrDefault(key);
            return reply;
        }


        static Dictionary<string, object> Equip(Dictionary<int, bool> inventory, int id)
        {
            if (!inventory.ContainsKey(id)) return Reply(Failed);
            foreach (int owned in inventory.Keys.ToList()) inventory[owned] = owned == id;
            return Reply(0, "d01", id);
        }

        /// <summary>A receipt of the billing stand-in (base64 JSON) for the product the token was given for, each transaction once; then the package is credited.</summary>
        Dictionary<string, object> Validate(JsonElement q)
        {
            JsonElement info = q.GetProperty("PurchaseInfo");
            string product = Str(info, "ProductID");
            (string uid, string product) issued;
            string transaction = null;
            try
            {
                JsonElement receipt = JsonDocument.Parse(Convert.FromBase64String(Str(info, "PurchaseData") ?? "")).RootElement;
                if (Str(receipt, "product_id") == product) transaction = Str(receipt, "transaction_id");
            }
            catch (Exception) { }
            Account to;
            Dictionary<string, string> shop = GameTables.Rows("_RefCashShop").FirstOrDefault(r => r["ProductID"] == product);
            if (transaction == null || transactions.Contains(transaction) || shop == null || !tokens.TryGetValue(Str(q, "PurchaseToken") ?? "", out issued)
                || issued.product != product || !Accounts.TryGetValue(Str(q, "ToUID") ?? "", out to))
                return Reply(Failed, "Result", false);
            transactions.Add(transaction);
            tokens.Remove(Str(q, "PurchaseToken"));

            int id = (int)Num(shop, "ID");
            to.Payments[id] = to.Payments.GetValueOrDefault(id) + 1;
            to.IsADFree |= product.EndsWith(".adfree");
            foreach (Dictionary<string, string> item in GameTables.Rows("_RefPackageItem").Where(r => r["ID"] == shop["PackageItemID"]))
            {
                long amount = Num(item, "Amount");
                int itemId = (int)Num(item, "ItemID");
                switch (Num(item, "ItemType"))
                {
                    case (long)CommonDefine.PackageItemType.Cash: to.Cash += amount; break;
                    case (long)CommonDefine.PackageItemType.Chip: to.Chip += amount; break;
                    case (long)CommonDefine.PackageItemType.Ticket: to.Ticket += (int)amount; break;
                    case (long)CommonDefine.PackageItemType.InGameItem: to.Items[itemId] = to.Items.GetValueOrDefault(itemId) + (int)amount; break;
                    case (long)CommonDefine.PackageItemType.Ball: to.Balls.TryAdd(itemId, false); break;
                    case (long)CommonDefine.PackageItemType.RefillChip: to.Chip += Num(q, "p01"); break;   // the chips the client names
                }
            }
            return Reply(0, "Result", true);
        }

        byte[] Get(string path)
        {
            if (path.StartsWith("tables/"))
            {
                // The table's shipped XML under its cache name, with {web} made this server's address.
                string file = Path.Combine(GameTables.Folder, Path.ChangeExtension(Path.GetFileName(path), ".xml"));
                return File.Exists(file) ? Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{web}", Url.TrimEnd('/'))) : null;
            }
            if (path == "notice/list.json")
                return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { { "version", NoticeVersion },
                    { "notice_new", Notices.Select(n => new Dictionary<string, object> { { "url", n.url }, { "forceview", n.forceView }, { "move", n.move } }).ToList() } });
            // A bundle's body is its path; the hurdle bundle's lines after it are the sets it holds, those the hurdle table plays.
            if (path.StartsWith("bundle/"))
            {
                IEnumerable<string> sets = path == "bundle/Hurdle" ? GameTables.Rows("_RefHurdleInfo").Select(r => r["HurdleID"]) : new string[0];
                return GameTables.Rows("_RefDownloadAssetInfo").Any(r => r["AssetId"] == path.Substring(7)) ? Encoding.UTF8.GetBytes(string.Join("\n", sets.Prepend(path))) : null;
            }
            // Notice, shop, promotion and achievement images: the engine stand-in makes any bytes a blank texture.
            if (new[] { "notice/", "shop/", "promotion/", "icon/" }.Any(path.StartsWith))
                return new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };
            return null;
        }

        static Dictionary<string, object> Reply(int error, params object[] pairs)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { { "ERR", error } };
            for (int i = 0; i + 1 < pairs.Length; i += 2) reply[(string)pairs[i]] = pairs[i + 1];
            return reply;
        }

        static long Seconds(DateTime utc) { return (long)(utc - DateTime.UnixEpoch).TotalSeconds; }

        static string Str(JsonElement e, string name)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static bool Bool(JsonElement e, string name) { JsonElement v; return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.True; }

        static long Num(JsonElement e, string name) { JsonElement v; long n; return e.TryGetProperty(name, out v) && long.TryParse(v.ToString(), out n) ? n : 0; }

        static long Num(Dictionary<string, string> row, string name) { string v; long n; return row.TryGetValue(name, out v) && long.TryParse(v, out n) ? n : 0; }
    }
}
