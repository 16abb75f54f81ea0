// Stand-in for the publisher's Java class com.xstone.android.xsbusi.XSBusiSdk: balance, red packets, withdrawal, tasks, sign-in, wheel and lottery, kept in one file in the app-data folder (read when the player starts, written when it quits); numbers and texts come from settings.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.dorbero.android.xsbusi;
using com.unity3d.player;
using UnityEngine;

namespace com.xstone.android.xsbusi
{
    public static class XSBusiSdk
    {
        internal static readonly JsonNode S = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));

        public static int REWARD_ID_COMBINE = SourceId("REWARD_ID_COMBINE");
        public static int REWARD_ID_LUCKY = SourceId("REWARD_ID_LUCKY");
        public static int REWARD_ID_TARGET = SourceId("REWARD_ID_TARGET");
        public static int REWARD_ID_FLOAT = SourceId("REWARD_ID_FLOAT");
        public static int REWARD_ID_CD = SourceId("REWARD_ID_CD");
        public static int REWARD_ID_CRAB = SourceId("REWARD_ID_CRAB");
        public static int REWARD_ID_NEW = SourceId("REWARD_ID_NEW");
        public static int REWARD_ID_CLICK = SourceId("REWARD_ID_CLICK");

        static readonly JsonSerializerOptions Opt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static System.Random _rng = new System.Random((int)S["seed"]);

        static decimal _balance = Dec(S["startBalance"]);
        static Dictionary<string, (int source, decimal amount)> _configs = new Dictionary<string, (int, decimal)>();
        static Dictionary<int, int> _taskCount = new Dictionary<int, int>(), _achCount = new Dictionary<int, int>(), _residue = new Dictionary<int, int>();
        static HashSet<int> _claimedTasks = new HashSet<int>();
        static List<(int id, string amount, string date)> _records = new List<(int, string, string)>();
        static List<(string amount, long expire)> _luckyOffers = new List<(string, long)>();
        static List<long> _chances = new List<long>();
        static int _seq, _merges, _claimedTotal, _claimedToday, _watermelons, _wheelUsed, _signedDays, _loginDays;
        static string _day, _lastSignDay;
        static bool _newPushed;
        internal static bool Bound;

        static XSBusiSdk()
        {
            Player.Resetting += Clear;
            Application.quitting += Save;
        }

        static string StatePath => Path.Combine(Application.persistentDataPath, "xsbusi_state.json");
        static readonly JsonSerializerOptions StateOpt = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// The player's state, as the server keeps it: the fields named with "_" but the random numbers, and the binding.
        /// </summary>
        static IEnumerable<FieldInfo> StateFields => typeof(XSBusiSdk).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(f => f.Name.StartsWith("_") && f.Name != nameof(_rng) || f.Name == nameof(Bound));

        /// <summary>
        /// A folder with no saved state starts from the settings.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Load()
        {
            if (!File.Exists(StatePath)) return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(StatePath));
            foreach (var f in StateFields.Where(f => saved.ContainsKey(f.Name)))
            {
                f.SetValue(null, saved[f.Name].Deserialize(f.FieldType, StateOpt));
            }
        }

        static void Save() => File.WriteAllText(StatePath, JsonSerializer.Serialize(StateFields.ToDictionary(f => f.Name, f => f.GetValue(null)), StateOpt));

        /// <summary>
        /// A player reset starts a new run: all state goes back to the settings' start.
        /// </summary>
        static void Clear()
        {
            _rng = new System.Random((int)S["seed"]);
            _balance = Dec(S["startBalance"]);
            _configs.Clear();
            _taskCount.Clear();
            _achCount.Clear();
            _residue.Clear();
            _claimedTasks.Clear();
            _records.Clear();
            _luckyOffers.Clear();
            _chances.Clear();
            _seq = _merges = _claimedTotal = _claimedToday = _watermelons = _wheelUsed = _signedDays = _loginDays = 0;
            _day = _lastSignDay = null;
            _newPushed = Bound = false;
        }

        static int SourceId(string key) => (int)S["sources"][key]["id"];
        static JsonNode Source(int id) => S["sources"].AsObject().Select(p => p.Value).FirstOrDefault(v => (int)v["id"] == id);
        static decimal Dec(JsonNode n) => decimal.Parse(n.ToString(), CultureInfo.InvariantCulture);
        static string Money(decimal d) => d.ToString("0.##", CultureInfo.InvariantCulture);
        static string T(string key) => (string)S["texts"][key];
        static int I(string key) => (int)S[key];
        static bool Flag(string key) => (bool)S["flags"][key];
        static long NowMs => XSSdk.getCurrentTime();
        static int Level => _watermelons;
        static JsonArray Tiers => S["withdraw"]["tiers"].AsArray();

        /// <summary>
        /// The answer travels as Java's does: a JSON message to XSSdkCallback.callback, next frame.
        /// </summary>
        internal static void Send(string action, object data)
        {
            UnityPlayer.UnitySendMessage("XSSdkCallback", "callback", JsonSerializer.Serialize(new { action, jsonData = data }, Opt));
        }

        static string Json(object o) => JsonSerializer.Serialize(o, Opt);

        /// <summary>
        /// The requests that go to the server and are answered through the callback, with their answer's action.
        /// </summary>
        static readonly Dictionary<string, string> Requests = new Dictionary<string, string>
        {
            ["getRedPacketRewardConfig"] = "redpacket_config", ["getRedPacketReward"] = "redpacket_got", ["getNewWithdrawConfig"] = "withdraw_config",
            ["withdraw"] = "withdraw", ["getWithdrawRecord"] = "withdraw_record", ["wxBind"] = "wxbind", ["getTaskReward"] = "task_reward",
            ["luckDraw"] = "lucky_result", ["startRotaryTableLucky"] = "rotary_table_reward", ["startSignIn"] = "sign_in_reward"
        };

        /// <summary>
        /// Offline, a request to the server answers a network failure and changes nothing; true when it did.
        /// The Java bridge (AndroidJavaClass) asks this before each call.
        /// </summary>
        internal static bool Unreachable(string method)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable || !Requests.TryGetValue(method, out string action)) return false;
            Send(action, new { code = "1", msg = T("network") });
            return true;
        }

        /// <summary>
        /// Starts the run on first use and resets the daily counters when the date changes.
        /// </summary>
        static void Roll()
        {
            string day = XSSdk.Now.ToString("yyyy-MM-dd");
            if (day == _day) return;
            if (_day == null)
            {
                foreach (var o in S["withdraw"]["lucky"].AsArray())
                {
                    _luckyOffers.Add(((string)o["amount"], NowMs + (long)o["minutes"] * 60000));
                }
                for (int i = 0; i < (int)S["lottery"]["startChances"]; i++)
                {
                    AddChance();
                }
            }
            _day = day;
            _loginDays++;
            _claimedToday = 0;
            _wheelUsed = 0;
            _taskCount.Clear();
            foreach (var t in S["tasks"].AsArray())
            {
                _claimedTasks.Remove((int)t["taskId"]);
            }
        }

        static void SyncAmount()
        {
            Send("sync_amount", new { amount = Money(_balance) });
            Send("withdraw_redot", new { isShow = Tiers.Any(t => WithdrawError(t) == null) });
        }

        static int Pick(JsonArray items)
        {
            int r = _rng.Next(Math.Max(1, items.Sum(x => (int)x["weight"])));
            for (int i = 0; i < items.Count; i++)
            {
                r -= (int)items[i]["weight"];
                if (r < 0) return i;
            }
            return 0;
        }

        #region money and red packets

        public static string getUserAmount() => Money(_balance);

        public static bool isBusiOpen() => (bool)S["businessOpen"];

        /// <summary>
        /// Counts merges; every comboEvery-th pushes a combo red packet config. Returns 1 when it did.
        /// </summary>
        public static int syntheticCheck()
        {
            Roll();
            if (++_merges % I("comboEvery") != 0) return 0;
            PushConfig(REWARD_ID_COMBINE, false);
            return 1;
        }

        public static void getRedPacketRewardConfig(int sourceId)
        {
            Roll();
            PushConfig(sourceId, true);
        }

        static void PushConfig(int source, bool answerFailure)
        {
            var src = Source(source);
            if (src == null || _claimedToday >= I("packetDailyLimit"))
            {
                if (answerFailure) Send("redpacket_config", new { code = "1", msg = T(src == null ? "noPacket" : "packetLimit") });
                return;
            }
            string id = "rp-" + ++_seq;
            decimal amount = Dec(src["amount"]);
            _configs[id] = (source, amount);
            Send("redpacket_config", new
            {
                code = "0", msg = "",
                config = new { configId = id, value = amount, antiMode = false, level = Level, huanChongStatus = false, source, realSource = source }
            });
        }

        /// <summary>
        /// Claims a pushed config once; with playVideo the amount is multiplied by the source's videoFactor.
        /// A claimed config keeps its source (amount 0), so a second claim fails under that source.
        /// </summary>
        public static void getRedPacketReward(string id, bool playVideo)
        {
            Roll();
            var c = id == null ? default : _configs.GetValueOrDefault(id);
            if (c.amount <= 0)
            {
                Send("redpacket_got", new { code = "1", msg = T("noPacket"), realSource = c.source, amount = 0m });
                return;
            }
            _configs[id] = (c.source, 0);
            decimal amount = c.amount * (playVideo ? (decimal?)Source(c.source)["videoFactor"] ?? 1m : 1m);
            _balance += amount;
            _claimedTotal++;
            _claimedToday++;
            Send("redpacket_got", new { code = "0", msg = "", realSource = c.source, amount });
            SyncAmount();
        }

        public static long getFloatRewardCD() => I("floatRewardCD");
        public static long getCDRewardCD() => I("cdRewardCD");
        public static long getCrabRewardCD() => I("crabRewardCD");
        public static int getDTSUCCCount() => _claimedTotal;
        public static int getDailyDTSUCCCount() { Roll(); return _claimedToday; }
        public static int clickReward() => I("clickReward");
        public static int getPropsTime() => I("propsTime");

        #endregion

        #region withdrawal

        public static bool hasWithdraw() => _records.Count > 0;
        public static int getFirstWithdraw() => I("firstWithdraw");
        public static int getWithdrawSecondLimit() => I("withdrawSecondLimit");

        public static string getLuckyWithdrawList()
        {
            Roll();
            _luckyOffers.RemoveAll(o => o.expire <= NowMs);
            return Json(_luckyOffers.Select(o => new { rewardValue = o.amount, expireTimeStamp = o.expire }));
        }

        static int Residue(JsonNode t) => _residue.TryGetValue((int)t["id"], out int r) ? r : (int)t["residue"];

        /// <summary>
        /// Why a tier can't be paid now, or null. Type 1 needs firstWithdraw claimed packets; other
        /// tiers need withdrawSecondLimit packets today, totalDdays login days and level totalLevel.
        /// </summary>
        static string WithdrawError(JsonNode t)
        {
            if (!Bound) return T("notBound");
            if (Residue(t) == 0) return T("conditions");
            if (_balance < Dec(t["balance"])) return T("balanceLow");
            bool ok = (int)t["type"] == 1
                ? _claimedTotal >= I("firstWithdraw")
                : _claimedToday >= I("withdrawSecondLimit") && _loginDays >= (int)t["totalDdays"] && Level >= (int)t["totalLevel"];
            return ok ? null : T("conditions");
        }

        public static void getNewWithdrawConfig()
        {
            Roll();
            Send("withdraw_config", new
            {
                code = "0", msg = "",
                data = new
                {
                    daysLogin = _loginDays, level = Level, dayCount = _claimedToday,
                    tipBarList = S["withdraw"]["tipBarList"],
                    withdrawConfigs = Tiers.Select(t => new
                    {
                        id = (int)t["id"], type = (int)t["type"], balance = (string)t["balance"], residue = Residue(t),
                        tipBar1 = (string)t["tipBar1"], daysLogin = _loginDays, totalDdays = (int)t["totalDdays"], totalLevel = (int)t["totalLevel"]
                    })
                }
            });
        }

        /// <summary>
        /// Ids from 1000 are the lucky offers in getLuckyWithdrawList order. A paid withdrawal is
        /// recorded, answered, synced, and followed by a lucky red packet config.
        /// </summary>
        public static void withdraw(int id)
        {
            Roll();
            _luckyOffers.RemoveAll(o => o.expire <= NowMs);
            var tier = Tiers.FirstOrDefault(t => (int)t["id"] == id);
            int lucky = id - 1000;
            bool isLucky = lucky >= 0 && lucky < _luckyOffers.Count;
            decimal amount = isLucky ? Dec(_luckyOffers[lucky].amount) : tier != null ? Dec(tier["balance"]) : 0;
            string err = isLucky ? (!Bound ? T("notBound") : _balance < amount ? T("balanceLow") : null)
                : tier == null ? T("noTier") : WithdrawError(tier);
            if (err != null)
            {
                Send("withdraw", new { code = "1", msg = err, refresh = false });
                return;
            }
            _balance -= amount;
            if (isLucky) _luckyOffers.RemoveAt(lucky);
            else if (Residue(tier) > 0) _residue[id] = Residue(tier) - 1;
            _records.Add((_records.Count + 1, Money(amount), XSSdk.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            Send("withdraw", new { code = "0", msg = T("withdrawOk"), refresh = true });
            SyncAmount();
            PushConfig(REWARD_ID_LUCKY, false);
        }

        public static void getWithdrawRecord(int maxId)
        {
            int status = (int)S["withdraw"]["recordStatus"];
            Send("withdraw_record", new
            {
                code = "0", msg = "",
                data = _records.Where(r => r.id > maxId).Select(r => new { r.id, r.amount, r.date, status })
            });
        }

        public static bool isWXBind() => Bound;

        public static void wxBind()
        {
            Bound = true;
            Send("wxbind", new { code = "0", msg = T("bindOk") });
        }

        public static void unBindWX()
        {
            Bound = false;
            Send("toast", new { msg = T("unbound") });
        }

        #endregion

        #region tasks

        /// <summary>
        /// status: 0 under way, 2 done and claimable, 1 claimed. Tasks count per day, achievements for the run.
        /// </summary>
        static IEnumerable<object> TaskItems(string key, Dictionary<int, int> counts) => S[key].AsArray().Select(t =>
        {
            int id = (int)t["taskId"], tag = (int)t["taskTag"], need = (int)t["tagNum"];
            int n = counts.GetValueOrDefault(tag);
            return new
            {
                taskId = id, amount = (string)t["amount"], status = _claimedTasks.Contains(id) ? 1 : n >= need ? 2 : 0,
                taskTag = tag, tagNum = need, alreadyNum = n, alreadyAllNum = n
            };
        });

        public static string getTaskList()
        {
            Roll();
            return Json(new { code = "0", msg = "", data = new { taskList = TaskItems("tasks", _taskCount), achievementList = TaskItems("achievements", _achCount) } });
        }

        public static int getTaskReceive()
        {
            Roll();
            return Claimable("tasks", _taskCount) + Claimable("achievements", _achCount);
        }

        static int Claimable(string key, Dictionary<int, int> counts) => S[key].AsArray()
            .Count(t => !_claimedTasks.Contains((int)t["taskId"]) && counts.GetValueOrDefault((int)t["taskTag"]) >= (int)t["tagNum"]);

        /// <summary>
        /// taskType 1 counts toward the daily tasks, 2 toward the achievements.
        /// </summary>
        public static void reportTask(int taskType, int taskTag)
        {
            Roll();
            var counts = taskType == 2 ? _achCount : _taskCount;
            int before = getTaskReceive();
            counts[taskTag] = counts.GetValueOrDefault(taskTag) + 1;
            if (getTaskReceive() != before) Send("task_redot", new { isShow = true });
        }

        public static void getTaskReward(int taskType, int taskId)
        {
            Roll();
            var counts = taskType == 2 ? _achCount : _taskCount;
            var t = S[taskType == 2 ? "achievements" : "tasks"].AsArray().FirstOrDefault(x => (int)x["taskId"] == taskId);
            string err = t == null || counts.GetValueOrDefault((int)t["taskTag"]) < (int)t["tagNum"] ? T("taskNotDone")
                : _claimedTasks.Contains(taskId) ? T("taskClaimed") : null;
            if (err != null)
            {
                Send("task_reward", new { code = "1", msg = err, amount = "0" });
                return;
            }
            _claimedTasks.Add(taskId);
            _balance += Dec(t["amount"]);
            Send("task_reward", new { code = "0", msg = "", amount = (string)t["amount"] });
            SyncAmount();
            Send("task_redot", new { isShow = getTaskReceive() > 0 });
        }

        #endregion

        #region lottery (final reward) and wheel

        static void AddChance()
        {
            long t = NowMs + (long)S["lottery"]["minutes"] * 60000;
            while (_chances.Contains(t)) t++;
            _chances.Add(t);
        }

        static List<long> Chances()
        {
            Roll();
            _chances.RemoveAll(c => c <= NowMs);
            return _chances;
        }

        /// <summary>
        /// Each perDraw watermelons earn one lottery chance; the count is also the player's level.
        /// </summary>
        public static void reportWatermelon()
        {
            Roll();
            if (++_watermelons % (int)S["lottery"]["perDraw"] == 0) AddChance();
        }

        public static int getWatermelon() => _watermelons;
        public static int getNextDrawWatermelon() => (int)S["lottery"]["perDraw"];
        public static int getNextDrawGap() => getNextDrawWatermelon() - _watermelons % getNextDrawWatermelon();
        public static bool getCanLucky() => Chances().Count > 0;
        public static string getLuckyData() => string.Join(",", Chances());

        public static void getLuckDrawConfig()
        {
            Send("luckydraw_config", S["lottery"]["prizes"].AsArray().Select((p, i) => new
            {
                rewardId = i + 1, info = (string)p["info"], rewardType = (int)p["rewardType"], rewardValue = (string)p["rewardValue"], expireTimeStamp = 0
            }));
        }

        /// <summary>
        /// id is the chance's deadline from getLuckyData. A cash prize (rewardType 1) adds to the balance.
        /// </summary>
        public static void luckDraw(long id)
        {
            if (!Chances().Remove(id))
            {
                Send("lucky_result", new { code = "1", msg = T("noDraw"), rewardId = 0, rewardType = 0, rewardValue = "0" });
                return;
            }
            var prizes = S["lottery"]["prizes"].AsArray();
            int i = Pick(prizes);
            int type = (int)prizes[i]["rewardType"];
            string value = (string)prizes[i]["rewardValue"];
            if (type == 1) _balance += Dec(value);
            Send("lucky_result", new { code = "0", msg = T("drawOk"), rewardId = i + 1, rewardType = type, rewardValue = value });
            if (type == 1) SyncAmount();
        }

        public static string getRotaryTableConfig()
        {
            var w = S["wheel"];
            return Json(new { dailyLimit = (int)w["dailyLimit"], luckyDrawList = w["slots"].AsArray().Select(s => new { rewardType = (int)s["rewardType"] }) });
        }

        public static int getCanLuckyCount()
        {
            Roll();
            return Math.Max(0, (int)S["wheel"]["dailyLimit"] - _wheelUsed);
        }

        /// <summary>
        /// Answers the slot number (1-based) as rewardType and its cash value, which joins the balance.
        /// </summary>
        public static void startRotaryTableLucky()
        {
            if (getCanLuckyCount() <= 0)
            {
                Send("rotary_table_reward", new { code = "1", msg = T("noDraw"), rewardType = 0, rewardValue = "0" });
                return;
            }
            _wheelUsed++;
            var slots = S["wheel"]["slots"].AsArray();
            int i = Pick(slots);
            string value = (string)slots[i]["value"];
            _balance += Dec(value);
            Send("rotary_table_reward", new { code = "0", msg = "", rewardType = i + 1, rewardValue = value });
            SyncAmount();
        }

        #endregion

        #region sign-in

        static JsonArray SignDays => S["signIn"]["days"].AsArray();

        public static string getSignInConfig()
        {
            Roll();
            return Json(new
            {
                code = "0", msg = "", allDays = SignDays.Count,
                rewardConfList = SignDays.Select((d, i) => new { rewardType = (int)d["rewardType"], targetTag = i < _signedDays ? 1 : 0 })
            });
        }

        public static bool canToadySign()
        {
            Roll();
            return _lastSignDay != _day && _signedDays < SignDays.Count;
        }

        public static int getCashDayCount() => Math.Max(0, (int)S["signIn"]["cashDay"] - _signedDays);

        public static void startSignIn()
        {
            if (!canToadySign())
            {
                Send("sign_in_reward", new { code = "1", msg = T("signedToday"), amount = "0" });
                return;
            }
            string amount = (string)SignDays[_signedDays]["amount"];
            _signedDays++;
            _lastSignDay = _day;
            _balance += Dec(amount);
            Send("sign_in_reward", new { code = "0", msg = T("signOk"), amount });
            SyncAmount();
        }

        #endregion

        #region texts, switches, links

        /// <summary>
        /// What the balance lacks for the cheapest tier above it, and that tier's balance.
        /// </summary>
        public static string getGuideBubblesText()
        {
            var next = Tiers.Select(t => Dec(t["balance"])).Where(b => b > _balance).DefaultIfEmpty().Min();
            return Prompt("guideText", next > 0, Money(next - _balance), Money(next));
        }

        /// <summary>
        /// The packets still needed for the first withdrawal, and the type-1 tier's balance.
        /// </summary>
        public static string getFruitTipText()
        {
            int left = I("firstWithdraw") - _claimedTotal;
            return Prompt("fruitTipText", left > 0, left.ToString(), (string)Tiers.First(t => (int)t["type"] == 1)["balance"]);
        }

        /// <summary>
        /// The settings' prompt with its numbers; phase 0, which the game hides, when nothing is left to reach.
        /// </summary>
        static string Prompt(string key, bool open, string firstValue, string secondValue)
        {
            var p = S[key];
            return Json(new { phase = open ? (int)p["phase"] : 0, firstValue, secondValue, showTime = (int)p["showTime"], intervalTime = (int)p["intervalTime"] });
        }

        public static bool isProcessIns() => Flag("isProcessIns");
        public static bool hasWDGuide() => Flag("hasWDGuide");
        public static bool withdrawPop() => Flag("withdrawPop");
        public static bool isShowSign() => Flag("isShowSign");
        public static bool isShowDraw() => Flag("isShowDraw");
        public static bool isShowClick() => Flag("isShowClick");
        public static bool isFloatRedPack() => Flag("isFloatRedPack");

        /// <summary>
        /// Asked when the main window opens; the first ask also pushes the one new-player packet.
        /// </summary>
        public static bool isShowTask()
        {
            if (!_newPushed)
            {
                _newPushed = true;
                Roll();
                PushConfig(REWARD_ID_NEW, false);
            }
            return Flag("isShowTask");
        }

        public static void openPrivacy() => Application.OpenURL((string)S["urls"]["privacy"]);
        public static void openUserService() => Application.OpenURL((string)S["urls"]["service"]);

        #endregion
    }
}
