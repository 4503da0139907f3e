// Stand-in for the game's server: the interface commands of msg.RemotingCommandType (GET /?act=interface.call&cmd=N&data=
// Base64 of the msg.from JSON) and the center server under /center/ (init, session, order, receipt check), on 127.0.0.1
// at a free port. Each reply is the msg.to class its caller reads, worked out from the request and the state kept per
// device: daily reward days, the coin well, prayer friends with their cooldowns and the bombs they charge, level wins
// and entries, the limited gift bag, the first-IAP clock and the active-reward gift. A receipt is always refused.
// Started with an update package (a zip holding <name>/app.conf, whose first line is the package's version), it
// publishes it: the update config (?act=update.config, the XML that GameUpdate_Main reads) names its version, file,
// address (/download/<file>, served) and MD5. The IAP config (?act=iap.conf) lists the products this server sells
// through the store, in the order the client reads them (the limited gift bag, the gem packs, then the double-coins
// and remove-ads upgrades, which this server doesn't sell: their ids are empty). The version check (?act=version.check)
// tells an app older than the newest one published with PublishApp(address, version) that it may update (ret 1,
// update level 0, the download page under /download/), any other app that it is up to date (ret 0). Anything else
// (friend lists) is not served: 404.
// The server keeps the time of its machine; PassTime(address, seconds) moves a server's clock on, as the hours a player
// waits between two visits.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using msg.to;

namespace GameServer
{
    public class GameServerStub
    {
        const int FriendRest = 3600;        // a friend asked to pray is busy (in use, then cooldown) this long
        const int PrayTime = 3600;          // a bomb charges PrayTime / helpers seconds
        const int DailyWait = 86400;        // one daily reward a day
        const int GiftBagDuration = 259200; // the limited gift bag is open three days from the device's first request

        // Daily rewards, one row a day as the game's DailyRewardTable has them: day, DailyRewardType (1 coin, 2 gem,
        // 3 ally card, 4 bomb, 5 potion), item id (coins 123061, gems 123062), amount.
        static readonly int[][] DailyRewards =
        {
            new[] { 1, 1, 123061, 100 }, new[] { 2, 2, 123062, 5 }, new[] { 3, 5, 1001, 2 }, new[] { 4, 1, 123061, 300 },
            new[] { 5, 3, 23500, 1 }, new[] { 6, 4, 11100, 1 }, new[] { 7, 2, 123062, 20 },
        };

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        class Friend
        {
            public int row;
            public string id, name;
            public int friendType, bombType;
            public long askedAt = -1;
        }

        class Player
        {
            public int record;
            public string deviceId, userId, userType;
            public long firstSeen;
            public int loginDay;
            public long lastDaily = -1;
            public long wellStart = -1;
            public readonly List<Friend> friends = new List<Friend>();
            public readonly long[] chargeStart = new long[4], chargeEnd = new long[4]; // bomb types 1..4; end 0 is idle
            public long levelDay;
            public readonly List<int>[] wins = { new List<int>(), new List<int>() }; // modes 1 (hero) and 2 (ally)
            public readonly HashSet<string> entered = new HashSet<string>();
            public string giftTaken = "";
        }

        // The store products: the limited gift bag, the gem packs, double coins and remove ads (not sold: empty).
        static readonly string[] Products = { "limited_gift_bag", "gems_50", "gems_300", "", "" };

        class IapConf
        {
            public string[] product_id;
        }

        readonly TcpListener listener;
        readonly string url;
        readonly string updatePackage;
        readonly object gate = new object();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        int nextRecord = 1, nextFriendRow = 1, nextOrder = 1;
        long clockShift;
        static readonly Dictionary<string, GameServerStub> started = new Dictionary<string, GameServerStub>();

        // Starts a server with fresh state and returns its address, e.g. "http://127.0.0.1:41234/".
        public static string Start()
        {
            return new GameServerStub(null).url;
        }

        // The same, publishing the update package at the path updatePackage.
        public static string Start(string updatePackage)
        {
            return new GameServerStub(updatePackage).url;
        }

        // Moves the clock of the server started at the address on by the seconds given.
        public static void PassTime(string url, int seconds)
        {
            GameServerStub server;
            lock (started) server = started[url];
            Interlocked.Add(ref server.clockShift, seconds);
        }

        // Publishes a newer version of the app on the server started at the address: older apps are asked to update.
        public static void PublishApp(string url, string version)
        {
            GameServerStub server;
            lock (started) server = started[url];
            lock (server.gate) server.appVersion = version;
        }

        string appVersion;

        string VersionCheck(string version)
        {
            bool older = appVersion != null && new Version(version).CompareTo(new Version(appVersion)) < 0;
            return Reply(new UpdateVersionToMsg
            {
                return_code = "0",
                version = older ? appVersion : version,
                ret = older ? 1 : 0,
                update_level = 0,
                title = older ? "New version" : "",
                desc = older ? "Version " + appVersion + " is out." : "",
                scanning = url + "download/app",
            });
        }

        GameServerStub(string updatePackage)
        {
            this.updatePackage = updatePackage;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            lock (started) started[url] = this;
            new Thread(Accept) { IsBackground = true, Name = "GameServerStub" }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string method, target;
                byte[] body;
                if (!ReadRequest(stream, out method, out target, out body)) return;
                int code = 200;
                string reply;
                string type = "application/json";
                if (updatePackage != null && target == "/download/" + Path.GetFileName(updatePackage))
                {
                    Send(stream, 200, "application/zip", File.ReadAllBytes(updatePackage));
                    return;
                }
                try
                {
                    reply = Answer(target, body);
                    if (reply != null && reply.StartsWith("<")) type = "text/xml";
                    if (reply == null)
                    {
                        code = 404;
                        reply = "{\"message\":\"not served\"}";
                    }
                }
                catch (Exception e)
                {
                    code = 400;
                    reply = JsonSerializer.Serialize(new Dictionary<string, string> { { "message", e.Message } });
                }
                Send(stream, code, type + "; charset=utf-8", Encoding.UTF8.GetBytes(reply));
            }
        }

        static void Send(Stream stream, int code, string type, byte[] content)
        {
            string head = "HTTP/1.1 " + code + (code == 200 ? " OK" : code == 404 ? " Not Found" : " Bad Request")
                + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length
                + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
        }

        // The update config: the published package's version (the first line of its app.conf), file, address and MD5.
        string UpdateConfig()
        {
            if (updatePackage == null) return null;
            string name = Path.GetFileName(updatePackage);
            string version;
            using (ZipArchive zip = ZipFile.OpenRead(updatePackage))
            using (StreamReader conf = new StreamReader(zip.GetEntry(Path.GetFileNameWithoutExtension(name) + "/app.conf").Open()))
                version = conf.ReadLine().Trim();
            string md5;
            using (System.Security.Cryptography.MD5 hash = System.Security.Cryptography.MD5.Create())
                md5 = Convert.ToHexString(hash.ComputeHash(File.ReadAllBytes(updatePackage))).ToLowerInvariant();
            return "<update><package ver=\"" + version + "\" desc=\"\"><download name=\"" + name + "\" url=\"" + url + "download/" + name
                + "\" md5=\"" + md5 + "\"/></package></update>";
        }

        static bool ReadRequest(Stream stream, out string method, out string target, out byte[] body)
        {
            method = target = null;
            body = new byte[0];
            List<byte> head = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) != -1)
            {
                head.Add((byte)b);
                int n = head.Count;
                if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
            }
            string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
            string[] first = lines[0].Split(' ');
            if (first.Length < 3) return false;
            method = first[0];
            target = first[1];
            int length = 0;
            foreach (string line in lines)
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
            body = new byte[length];
            for (int read = 0; read < length;)
            {
                int got = stream.Read(body, read, length - read);
                if (got <= 0) return false;
                read += got;
            }
            return true;
        }

        // The query string and a form body (name=value&...) as one set of fields.
        static Dictionary<string, string> Fields(string query, byte[] body)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string part in (query + "&" + Encoding.UTF8.GetString(body)).Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string name = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
                fields[name] = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
            }
            return fields;
        }

        static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        string Answer(string target, byte[] body)
        {
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            Dictionary<string, string> fields = Fields(q < 0 ? "" : target.Substring(q + 1), body);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Interlocked.Read(ref clockShift);
            lock (gate)
            {
                if (path == "/" && Field(fields, "act") == "interface.call")
                {
                    int cmd = int.Parse(Field(fields, "cmd"));
                    string json = Encoding.UTF8.GetString(Convert.FromBase64String(Field(fields, "data")));
                    using (JsonDocument request = JsonDocument.Parse(json))
                        return Command(cmd, request.RootElement, now);
                }
                if (path == "/" && Field(fields, "act") == "update.config") return UpdateConfig();
                if (path == "/" && Field(fields, "act") == "version.check") return VersionCheck(Field(fields, "version"));
                if (path == "/" && Field(fields, "act") == "iap.conf") return Reply(new IapConf { product_id = Products });
                if (path == "/center/init")
                    return Reply(new InitCenterServerToMsg
                    {
                        get_session_url = url + "center/session",
                        get_order_id_url = url + "center/order",
                        get_pay_call_url = url + "center/pay",
                    });
                if (path == "/center/session") return Session(Field(fields, "device_id"), now);
                if (path == "/center/order") return Order(Field(fields, "session_id"));
                if (path == "/center/pay")
                    return Reply(new ValidateOrderToMsg
                    {
                        return_code = "0",
                        ret = 0,
                        product_id = Field(fields, "product_id"),
                        receipt_idx = Field(fields, "idx"),
                        gems = 0,
                    });
            }
            return null;
        }

        static string Reply(object message)
        {
            return JsonSerializer.Serialize(message, message.GetType(), Json);
        }

        Player PlayerOf(string deviceId, long now)
        {
            if (string.IsNullOrEmpty(deviceId)) throw new ArgumentException("no device_id");
            Player p;
            if (!players.TryGetValue(deviceId, out p))
            {
                p = new Player { record = nextRecord++, deviceId = deviceId, firstSeen = now };
                players[deviceId] = p;
            }
            return p;
        }

        string Session(string deviceId, long now)
        {
            InitLoginSessionToMsg to = new InitLoginSessionToMsg();
            if (!string.IsNullOrEmpty(deviceId))
            {
                to.return_code = 1;
                to.server_id = 1;
                to.session_id = Guid.NewGuid().ToString("N");
                sessions[to.session_id] = PlayerOf(deviceId, now);
            }
            return Reply(to);
        }

        string Order(string sessionId)
        {
            CreateOrderToMsg to = new CreateOrderToMsg();
            if (sessionId != null && sessions.ContainsKey(sessionId))
            {
                to.order_id = (nextOrder++).ToString();
                to.return_code = "1";
            }
            else to.return_code = "0";
            return Reply(to);
        }

        static string Str(JsonElement e, string name)
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        static int Int(JsonElement e, string name)
        {
            JsonElement v;
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(name, out v)) return 0;
            int i;
            if (v.ValueKind == JsonValueKind.Number) return v.GetInt32();
            return v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out i) ? i : 0;
        }

        static JsonElement[] Items(JsonElement e, string name)
        {
            JsonElement v;
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(name, out v) || v.ValueKind != JsonValueKind.Array) return null;
            List<JsonElement> items = new List<JsonElement>();
            foreach (JsonElement item in v.EnumerateArray()) items.Add(item);
            return items.ToArray();
        }

        string Command(int cmd, JsonElement request, long now)
        {
            Player p = PlayerOf(Str(request, "device_id"), now);
            object data;
            int ret = 1;
            switch (cmd)
            {
                case msg.RemotingCommandType.SELECT_DAILY_REWARD:
                    data = new SelectData { all_data = DailyRewards, last_time = DailyWaitLeft(p, now), login_day = p.loginDay };
                    break;
                case msg.RemotingCommandType.GET_DAILY_REWARD:
                    data = GetDailyReward(p, now, ref ret);
                    break;
                case msg.RemotingCommandType.ADD_PLATFORM:
                    data = new AddPlatformToMsgData { ret = AddPlatform(p, request) ? 1 : 0 };
                    break;
                case msg.RemotingCommandType.SELECT_PRAY:
                    data = SelectPray(p, now);
                    break;
                case msg.RemotingCommandType.SET_PRAY:
                    data = SetPray(p, request, now);
                    if (data == null) ret = 0;
                    break;
                case msg.RemotingCommandType.GET_PRAY:
                    data = new GetPrayToMsgData { ret = CollectBomb(p, Int(request, "bomb_type"), now) ? 1 : 0 };
                    break;
                case msg.RemotingCommandType.DISCHARGE_PRAY_PLAYER_CD:
                    data = DischargeFriend(p, Str(request, "friend_id"), now);
                    break;
                case msg.RemotingCommandType.DISCHARGE_BOMB_CD:
                    data = new DischargeBombCDToMsgData { ret = SkipCharge(p, Int(request, "bomb_type"), now) ? 1 : 0 };
                    break;
                case msg.RemotingCommandType.FIRST_IAP:
                    data = new FristIAPData { login_time = now - p.firstSeen };
                    break;
                case msg.RemotingCommandType.LIMITED_GIFT_BAG:
                    data = LimitedGiftBag(p, now);
                    break;
                case msg.RemotingCommandType.SELECT_WELL_COIN:
                    if (p.wellStart < 0) p.wellStart = now;
                    data = new SelectWellToMsgData { ret = 1, last_time = (int)(p.wellStart + Vip().fortune_time - now), vip = Vip() };
                    break;
                case msg.RemotingCommandType.GET_WELL_COIN:
                    data = GetWell(p, now);
                    break;
                case msg.RemotingCommandType.SELECT_LEVEL_INFO:
                    data = LevelInfo(p, now);
                    break;
                case msg.RemotingCommandType.ENTER_LEVEL:
                    data = EnterLevel(p, Int(request, "mode"), Int(request, "level_number"), now);
                    break;
                case msg.RemotingCommandType.END_LEVEL:
                    ret = EndLevel(p, Int(request, "mode"), Int(request, "end_type"), Int(request, "level_number"), now) ? 1 : 0;
                    data = LevelInfo(p, now);
                    break;
                case msg.RemotingCommandType.CHECK_GIVE_GIFT:
                    data = ActiveReward(p, Str(request, "id"));
                    break;
                default:
                    throw new ArgumentException("unknown command " + cmd);
            }
            Dictionary<string, object> reply = new Dictionary<string, object>
            {
                { "ret", ret }, { "message", ret == 1 ? "ok" : "refused" }, { "cmd", cmd.ToString() }, { "server_time", now },
            };
            if (data != null) reply["data"] = data;
            return JsonSerializer.Serialize(reply, Json);
        }

        // Seconds until the next daily reward may be taken; zero or less means now.
        static int DailyWaitLeft(Player p, long now)
        {
            return p.lastDaily < 0 ? 0 : (int)(p.lastDaily + DailyWait - now);
        }

        static GetData GetDailyReward(Player p, long now, ref int ret)
        {
            if (DailyWaitLeft(p, now) > 0)
            {
                ret = 0;
                return new GetData { last_time = DailyWaitLeft(p, now), day_data = new int[4], login_day = p.loginDay };
            }
            int day = p.loginDay % DailyRewards.Length; // after the last day the cycle starts again
            p.loginDay = day + 1;
            p.lastDaily = now;
            return new GetData { last_time = DailyWait, day_data = DailyRewards[day], login_day = p.loginDay };
        }

        // The player's platform friends (user_friend_ids); friends still listed keep their prayer state.
        bool AddPlatform(Player p, JsonElement request)
        {
            JsonElement[] ids = Items(request, "user_friend_ids");
            if (ids == null) return false;
            p.userId = Str(request, "user_id");
            p.userType = Str(request, "user_type");
            List<Friend> listed = new List<Friend>();
            foreach (JsonElement item in ids)
            {
                string id = Str(item, "friend_id");
                if (id == null) continue;
                Friend f = p.friends.Find(x => x.id == id) ?? new Friend { row = nextFriendRow++, id = id };
                f.name = Str(item, "friend_name");
                if (!listed.Contains(f)) listed.Add(f);
            }
            p.friends.Clear();
            p.friends.AddRange(listed);
            return true;
        }

        // A friend's use_status: 0 free, 1 helping a bomb that still charges, 2 cooling down; timers is the time left.
        static int FriendStatus(Player p, Friend f, long now, out int timers)
        {
            timers = 0;
            if (f.askedAt < 0 || f.askedAt + FriendRest <= now) return 0;
            timers = (int)(f.askedAt + FriendRest - now);
            int b = f.bombType - 1;
            return p.chargeStart[b] == f.askedAt && p.chargeEnd[b] > now ? 1 : 2;
        }

        // A bomb's time: above zero while it charges, below zero once charged and not yet collected, zero when idle.
        static int ChargeLeft(Player p, int bombType, long now)
        {
            long end = p.chargeEnd[bombType - 1];
            if (end == 0) return 0;
            int left = (int)(end - now);
            return left > 0 ? left : Math.Min(left, -1);
        }

        SelectPrayData SelectPray(Player p, long now)
        {
            List<SelectPrayDataFriends> friends = new List<SelectPrayDataFriends>();
            foreach (Friend f in p.friends)
            {
                int timers;
                int status = FriendStatus(p, f, now, out timers);
                friends.Add(new SelectPrayDataFriends
                {
                    id = f.row.ToString(), user_id = p.userId, platform = p.userType, friend_type = f.friendType,
                    friend_id = f.id, friend_name = f.name, use_status = status,
                    use_time = status == 0 ? "0" : f.askedAt.ToString(), bomb_type = status == 0 ? 0 : f.bombType, timers = timers,
                });
            }
            return new SelectPrayData
            {
                friends = friends.ToArray(),
                praying_times = new SelectPrayDataPrayingTimes
                {
                    bomb_type1 = ChargeLeft(p, 1, now), bomb_type2 = ChargeLeft(p, 2, now),
                    bomb_type3 = ChargeLeft(p, 3, now), bomb_type4 = ChargeLeft(p, 4, now),
                },
            };
        }

        static bool ValidBomb(int bombType) { return bombType >= 1 && bombType <= 4; }

        // Starts charging an idle bomb with one to five free friends; null when refused.
        SetPrayData SetPray(Player p, JsonElement request, long now)
        {
            int bombType = Int(request, "bomb_type");
            JsonElement[] helpers = Items(request, "user_friend_ids");
            if (!ValidBomb(bombType) || helpers == null || helpers.Length < 1 || helpers.Length > 5) return null;
            if (p.chargeEnd[bombType - 1] != 0) return null;
            List<Friend> chosen = new List<Friend>();
            foreach (JsonElement h in helpers)
            {
                Friend f = p.friends.Find(x => x.id == Str(h, "friend_id"));
                int timers;
                if (f == null || chosen.Contains(f) || FriendStatus(p, f, now, out timers) != 0) return null;
                chosen.Add(f);
            }
            int duration = PrayTime / chosen.Count;
            p.chargeStart[bombType - 1] = now;
            p.chargeEnd[bombType - 1] = now + duration;
            for (int i = 0; i < chosen.Count; i++)
            {
                chosen[i].askedAt = now;
                chosen[i].bombType = bombType;
                chosen[i].friendType = Int(helpers[i], "friend_type");
            }
            return new SetPrayData { remaining_time = duration, save_time = (int)now };
        }

        static bool CollectBomb(Player p, int bombType, long now)
        {
            if (!ValidBomb(bombType) || ChargeLeft(p, bombType, now) >= 0) return false;
            p.chargeEnd[bombType - 1] = 0;
            return true;
        }

        // Skipping the wait of a charging bomb gives it at once; its helpers go on cooling down.
        static bool SkipCharge(Player p, int bombType, long now)
        {
            if (!ValidBomb(bombType) || ChargeLeft(p, bombType, now) <= 0) return false;
            p.chargeEnd[bombType - 1] = 0;
            return true;
        }

        // Ends a friend's cooldown for coins: 1000 coins per hour left, as the friend tile shows it.
        static DischargePrayPlayerCDToMsgData DischargeFriend(Player p, string friendId, long now)
        {
            Friend f = p.friends.Find(x => x.id == friendId);
            int timers;
            if (f == null || FriendStatus(p, f, now, out timers) != 2) return new DischargePrayPlayerCDToMsgData { ret = 0 };
            f.askedAt = -1;
            return new DischargePrayPlayerCDToMsgData { ret = 1, gold = timers * 1000 / 3600 };
        }

        // The offer is open for GiftBagDuration seconds from the device's first request, then "none".
        static LimitedGiftBagData LimitedGiftBag(Player p, long now)
        {
            if (now - p.firstSeen >= GiftBagDuration) return new LimitedGiftBagData { ret = 1, batch = "none" };
            return new LimitedGiftBagData
            {
                ret = 1,
                batch = "1",
                duration_time = GiftBagDuration,
                data = new[]
                {
                    new[] { new LimitedGiftBagEachData { id = 0, type = 5, num = 5000 } }, // GiftBagType.Coin
                    new[] { new LimitedGiftBagEachData { id = 0, type = 6, num = 50 } },   // GiftBagType.Gems
                },
            };
        }

        // No receipt is ever accepted, so every device stays at the first VIP level.
        static VipData Vip()
        {
            return new VipData { amount = 0, energy = 0, energy_time = 0, sweeping = 0, fortune_time = 28800, fortune_gole = 1000 };
        }

        // Collects the well when at least one coin has gathered; last_time is the time that was still left.
        static GetWellToMsgData GetWell(Player p, long now)
        {
            VipData vip = Vip();
            if (p.wellStart < 0) return new GetWellToMsgData { ret = 0, last_time = vip.fortune_time, vip = vip };
            long left = p.wellStart + vip.fortune_time - now;
            long coins = Math.Min(vip.fortune_gole, (now - p.wellStart) * vip.fortune_gole / vip.fortune_time);
            if (coins < 1) return new GetWellToMsgData { ret = 0, last_time = (int)left, vip = vip };
            p.wellStart = now;
            return new GetWellToMsgData { ret = 1, last_time = (int)Math.Max(left, 0), vip = vip };
        }

        // Wins count for the server's day (UTC); at its end both modes open again.
        static void NewDay(Player p, long now)
        {
            long day = now / 86400;
            if (day == p.levelDay) return;
            p.levelDay = day;
            p.wins[0].Clear();
            p.wins[1].Clear();
        }

        static SelectLevelInfoData LevelInfo(Player p, long now)
        {
            NewDay(p, now);
            int untilTomorrow = (int)((p.levelDay + 1) * 86400 - now);
            return new SelectLevelInfoData
            {
                id = p.record.ToString(), user_id = p.deviceId,
                mode1_time = p.wins[0].Count > 0 ? untilTomorrow : 0, mode2_time = p.wins[1].Count > 0 ? untilTomorrow : 0,
                mode1 = p.wins[0].ToArray(), mode2 = p.wins[1].ToArray(),
            };
        }

        // A level is entered in mode 1 (hero) or 2 (ally) unless it was already won in that mode today.
        static EnterLevelData EnterLevel(Player p, int mode, int level, long now)
        {
            NewDay(p, now);
            bool open = (mode == 1 || mode == 2) && !p.wins[mode - 1].Contains(level);
            if (open) p.entered.Add(mode + ":" + level);
            return new EnterLevelData { ret = open ? 1 : 0, level_info = LevelInfo(p, now) };
        }

        // Ends an entered level; end_type 1 is a win, which closes the level in that mode for the day.
        static bool EndLevel(Player p, int mode, int endType, int level, long now)
        {
            NewDay(p, now);
            if (!p.entered.Remove(mode + ":" + level)) return false;
            if (endType == 1 && !p.wins[mode - 1].Contains(level)) p.wins[mode - 1].Add(level);
            return true;
        }

        // The gift is given once: the client sends back the id of the last gift it took. No order is ever paid (the
        // receipt check refuses), so there are no order gems to hand out.
        static Dictionary<string, object> ActiveReward(Player p, string takenId)
        {
            const string giftId = "1";
            bool give = takenId != giftId && p.giftTaken != giftId;
            if (give) p.giftTaken = giftId;
            return new Dictionary<string, object>
            {
                { "givelist", new object[0] },
                { "gift", new Dictionary<string, string>
                    {
                        { "id", give ? giftId : "" }, { "num", give ? "10" : "0" }, { "tips", give ? "Welcome gift" : "" },
                    }
                },
            };
        }
    }
}
