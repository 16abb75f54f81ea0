/*
 * Checks the shared framework pieces one area per test: the event bus, SafeInt and object pools; a
 * 2D trigger listener; the GNet HTTP helpers against a local HttpListener; boot loading, version
 * rules, Storage and the user save file; session and countdown timers, time stamps, event tracing,
 * JsonParser and Log; and the UI helpers for rolling numbers, buttons, tween waits, sprites, the
 * circle mask, scroll height and Spine sequences. Each test begins from Fresh or TestGame.Start.
 * Timing checks are driven by Player.Step, Player.Run or "wait" commands; only the network test
 * also waits on real time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;
using LanvaTec;
using LanvaTec.SystemUtils;
using SYROTO;
using SYROTO.Event;
using SYROTO.Pool;
using SYROTO.Runtime.Network;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using Cy = DG.Tweening.DOTweenCYInstruction;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// A pool that builds bare Image objects and records each freed one in Freed instead of
        /// reusing it. Fetch goes through the base factory's Create(this), and the test relies on
        /// that to give the Image an IPooledObject whose Free lands back here.
        /// </summary>
        private class ImagePool : UnityComponentFactoryBase<Image>, IObjectPool<Image>
        {
            public readonly List<Image> Freed = new List<Image>();
            protected override Image Create() => new GameObject("pooled").AddComponent<Image>();
            public override void Reset(Image target) { }
            public Image Fetch() => Create(this);
            public void Free(Image obj) => Freed.Add(obj);
        }

        /// <summary>
        /// Resets the Player and starts it on a new folder, returning the folder for tests that
        /// read files in it.
        /// </summary>
        private static string Fresh()
        {
            var folder = TestGame.NewFolder();
            Player.Reset();
            Player.Start(folder);
            return folder;
        }

        /// <summary>
        /// With these flags GetField only finds fields declared on the object's own runtime type;
        /// if the field is absent it returns null and GetValue then throws.
        /// </summary>
        private static object Private(object o, string field) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void EventsSafeIntAndPoolsReuse()
        {
            Fresh();
            var got = new List<object>();
            Action<object> h = got.Add;
            // Binding the same handler twice makes the first Send deliver twice. One Release
            // removes one binding, so 2 arrives once; the second Release removes the last, the
            // name is dropped and 3 is never seen, giving "1,1,2" and Has false.
            GEvent.Bind("fw", h);
            GEvent.Bind("fw", h);
            GEvent.Send("fw", 1);
            GEvent.Release("fw", h);
            GEvent.Send("fw", 2);
            GEvent.Release("fw", h);
            GEvent.Send("fw", 3);
            Assert.Equal(("1,1,2", false), (string.Join(",", got), GEvent.Has("fw")));

            var safe = new SafeInt(42);
            int seen = 0;
            safe.OnValueChanged += v => seen = v;
            Assert.Equal(42, safe.Value);
            // The extreme value int.MinValue must reach OnValueChanged unchanged.
            safe.Value = int.MinValue;
            Assert.Equal(int.MinValue, seen);

            var pool = new ImagePool();
            var img = pool.Fetch();
            img.GetComponent<IPooledObject>().Free();
            Assert.Same(img, Assert.Single(pool.Freed));
            // Unity destroys objects at the end of a frame, so the == null check on the destroyed
            // Image holds only after a Player.Step.
            pool.Destroy(img);
            Player.Step();
            Assert.True(img == null);

            // The pool type is looked up by name in the game assembly and built by reflection from
            // a parent transform and the numbers 1 and 0; its Get is invoked by reflection too.
            var fxType = typeof(GPoolObject).Assembly.GetType("Game.FxMergeLightPool");
            var fxPool = Activator.CreateInstance(fxType, new GameObject("fx").transform, 1, 0);
            Func<FxMergeLight> get = () => (FxMergeLight)fxType.GetMethod("Get").Invoke(fxPool, null);
            var (a, b) = (get(), get());
            Assert.Equal((false, true), (a.Active, b.Active));
            // b is shown, goes inactive within two simulated seconds, and the next Get hands out
            // that same object again, so it went back to the pool.
            b.Show();
            Player.Run(2f);
            Assert.False(b.Active);
            Assert.Same(b, get());
        }

        [Fact]
        public void CollisionListenerListsWhatStaysInItsTrigger()
        {
            Fresh();
            var zone = new GameObject("zone");
            var box = zone.AddComponent<BoxCollider2D>();
            box.size = new Vector2(400, 200);
            box.isTrigger = true;
            var listener = zone.AddComponent<CollisionListener>();
            var ball = new GameObject("ball");
            // The trigger box spans y -100 to 100 and the ball's radius is 20, so starting at 300
            // it must fall into the box. It is inside after 0.75 s; 0.5 s later it is below -150,
            // its top at most -130, so it has left. A trigger contact adds nothing to
            // StayCollisionObjects.
            ball.transform.position = new Vector3(0, 300, 0);
            ball.AddComponent<CircleCollider2D>().radius = 20;
            ball.AddComponent<Rigidbody2D>();
            Player.Run(0.75f);
            Assert.Equal((ball, 0), (Assert.Single(listener.StayTriggerObjects), listener.StayCollisionObjects.Count));
            Player.Run(0.5f);
            Assert.True(ball.transform.position.y < -150);
            Assert.Empty(listener.StayTriggerObjects);
        }

        [Fact]
        public void GNetTalksToALocalServer()
        {
            Fresh();
            // Offline is cleared so GNet actually sends. Opening a TcpListener on port 0 makes the
            // OS pick a free port; it is stopped at once so HttpListener can take that port.
            Application.Offline = false;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // The server answers with method, path and raw body, and gives /made a 201, so a POST
            // of a=1 to /dict comes back as "POST/dict a=1".
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var ctx = await server.GetContextAsync();
                    var req = ctx.Request;
                    ctx.Response.StatusCode = req.Url.AbsolutePath == "/made" ? 201 : 200;
                    ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(req.HttpMethod + req.Url.AbsolutePath + " " + new StreamReader(req.InputStream).ReadToEnd()));
                    ctx.Response.Close();
                }
            });
            try
            {
                var got = new Dictionary<string, GNetResponse>();
                GNetResponse made = null;
                string boost = null;
                var form = new WWWForm();
                form.AddField("b", "2 3");
                GNet.Get(url + "get", r => got["get"] = r);
                GNet.Post(url + "dict", new Dictionary<string, string> { ["a"] = "1" }, r => got["dict"] = r);
                GNet.Post(url + "form", form, r => got["form"] = r);
                GNet.SendRequestAsync(UnityWebRequest.Get(url + "made"), r => made = r);
                var getOp = GNet.Get(url + "op");
                var postOp = GNet.Post(url + "postop", new Dictionary<string, string> { ["c"] = "x" });
                NetworkMan.BoostLoad(url + "boost", s => boost = s);
                // Steps the player until all seven results are in: three callbacks, made, boost
                // and both operations. The ten-second real-time cap makes a lost request fail the
                // asserts instead of hanging.
                for (var end = DateTime.Now.AddSeconds(10); (got.Count < 3 || made == null || boost == null || !getOp.isDone || !postOp.isDone) && DateTime.Now < end; Thread.Sleep(2))
                {
                    Player.Step();
                }
                Assert.Equal(("GET/get ", true), (got["get"].text, got["get"].Success));
                Assert.Equal("POST/dict a=1", got["dict"].text);
                // The form's space is sent percent-encoded, giving b=2%203.
                Assert.Equal("POST/form b=2%203", got["form"].text);
                // A 201 reports Success false, so GNetResponse does not count every 2xx code as
                // success.
                Assert.Equal((201, false), (made.code, made.Success));
                Assert.Equal("GET/op ", getOp.webRequest.downloadHandler.text);
                Assert.Equal("POST/postop c=x", postOp.webRequest.downloadHandler.text);
                Assert.Equal("GET/boost ", boost);
            }
            finally
            {
                // Runs even when an assertion fails, freeing the port and ending the listening
                // loop.
                server.Stop();
            }
        }

        [Fact]
        public void BootVersionStorageAndUserData()
        {
            var folder = Fresh();
            Application.Offline = true;
            // Offline, Startup runs the given coroutine once while the local config is still
            // empty; after a config is saved, a second Startup with null reads GameConfigData from
            // that file.
            var boot = new GameObject("boot").AddComponent<BootLoader>();
            var ran = new List<int>();
            boot.Startup(Ran(ran));
            Player.Run(0.1f);
            Assert.Single(ran);
            Assert.Equal("", Storage.LoadText(BootLoader.LocalGameConfigPath));
            Storage.SaveText(BootLoader.LocalGameConfigPath, "{\"cfg\":1}");
            boot.Startup(null);
            Player.Run(0.1f);
            Application.Offline = false;
            Assert.Equal("{\"cfg\":1}", boot.GameConfigData);

            // Both empty and malformed text give null rather than throwing.
            Assert.Equal((null, null), (BootVersion.Parse(""), BootVersion.Parse("{bad")));
            var parsed = BootVersion.Parse("{\"ConfigVersion\":3,\"Versions\":[{\"name\":\"GooglePlay\",\"minVersion\":\"1.2.0\"}]}");
            // Round-trips through ToJson and the local boot-version path; a platform name missing
            // from Versions gives null.
            Storage.SaveText(BootLoader.LocalBootVersionPath, parsed.ToJson());
            var version = BootVersion.LoadFromPath(BootLoader.LocalBootVersionPath);
            Assert.Equal((3, null), (version.ConfigVersion, version.GetVersionInfo("AppStore")));
            var info = version.GetVersionInfo("GooglePlay");
            // Versions compare by number, not as text: 1.1.9 is below the minimum 1.2.0 and must
            // upgrade, while 1.10.0 is above it even though it sorts lower as a string.
            Assert.Equal((true, false), (info.IsNeedForceUpgrade("1.1.9"), info.IsNeedForceUpgrade("1.10.0")));

            var lines = Path.Combine(folder, "s", "lines.txt");
            var bytes = Path.Combine(folder, "b", "data.bin");
            // Neither file exists yet, so both loads give null rather than throwing.
            Assert.Equal((null, null), (Storage.LoadTextLines(lines), Storage.LoadBytes(bytes)));
            Storage.SaveTextLines(lines, new[] { "a", "b" });
            new Storage().SaveBytes(bytes, new byte[] { 1, 2 });
            Assert.Equal(("a|b", "1,2"), (string.Join("|", Storage.LoadTextLines(lines)), string.Join(",", Storage.LoadBytes(bytes))));

            // With no save file, LoadOrCreat builds the default user, User01 at level 1.
            var user = UserDataIO.LoadOrCreat();
            Assert.Equal(("User01", 1), (user.userName, user.level));
            user.level = 5;
            user.balls.Add(new UserBallInfo { id = 3, x = 1.5f, y = -2f });
            UserDataIO.Save(user);
            var loaded = UserDataIO.LoadOrCreat();
            Assert.Equal((5, 3, new Vector2(1.5f, -2f)), (loaded.level, loaded.balls[0].id, loaded.balls[0].GetLocalPosition()));
            // A file holding only score keeps that 7 and fills the missing name and level with
            // defaults; a malformed file gives a new user with an empty ball list.
            File.WriteAllText(UserDataIO.UserDataSaveFile, "{\"score\":7}");
            var repaired = UserDataIO.LoadOrCreat();
            Assert.Equal(("User01", 1, 7), (repaired.userName, repaired.level, repaired.score));
            File.WriteAllText(UserDataIO.UserDataSaveFile, "{bad");
            Assert.Empty(UserDataIO.LoadOrCreat().balls);
        }

        /// <summary>
        /// Records one run and ends at once, so Startup's call of the coroutine can be counted.
        /// </summary>
        private static IEnumerator Ran(List<int> ran)
        {
            ran.Add(1);
            yield break;
        }

        [Fact]
        public void SessionTimersSdkJsonAndLog()
        {
            Fresh();
            var seconds = new List<float>();
            var texts = new List<string>();
            bool done = false;
            SessionMan.OnSecondEvent += seconds.Add;
            SessionMan.Instance.Init();
            // The doubled backslash in mm\:ss is needed because a TimeSpan custom format treats a
            // bare colon as invalid. Over 2.5 s the timer shows 00:02, 00:01 and 00:00 and then
            // runs the done callback.
            TimerMan.CreateTimer("fw", 2.5f, t => texts.Add(t.GetCountDownString(@"mm\:ss")), t => done = true);
            for (int i = 0; i < 160; i++)
            {
                Player.Step();
                SessionMan.Instance.OnUpdate();
            }
            // Unsubscribed so later Player.Run calls in this test add no more seconds.
            SessionMan.OnSecondEvent -= seconds.Add;
            // Two second events arrive during the 160 steps, the first one carrying 1.017 when
            // rounded to three places.
            Assert.Equal((2, 1.017f), (seconds.Count, MathF.Round(seconds[0], 3)));
            Assert.Equal(("00:02 00:01 00:00", true), (string.Join(" ", texts), done));

            GalroZa.Init();
            int now = GalroZa.TimeStampNow;
            Assert.InRange(now - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -1, 1);
            // Read while TZ is still unset, so the stamp 10 converts to ten seconds past the
            // epoch.
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 10), GalroZa.TimeStampToDate(10));
            // Away from UTC, a stamp reads back as the local time it was made from.
            Environment.SetEnvironmentVariable("TZ", "Asia/Shanghai");
            // ClearCachedData makes .NET re-read the local time zone after TZ changes; it is
            // repeated in finally so later tests get the original zone back.
            CultureInfo.CurrentCulture.ClearCachedData();
            try
            {
                Assert.Equal(1700000000, GalroZa.DateToTimeStamp(GalroZa.TimeStampToDate(1700000000)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", null);
                CultureInfo.CurrentCulture.ClearCachedData();
            }
            // Elapsed seconds since a stamp; a stamp in the future gives 0 rather than a negative
            // number.
            Assert.Equal((5, 0), (GalroZa.GetRunningSeconds(now - 5), GalroZa.GetRunningSeconds(now + 100)));
            var server = GalroZa.GetServerTime();
            // Server time moves with the ten simulated seconds, within a tenth of a second.
            Player.Run(10);
            Assert.InRange((GalroZa.GetServerTime() - server).TotalSeconds, 9.9, 10.1);
            var log = TestGame.Captured(() =>
            {
                GalroZa.TraceEvent("fw_level", new Dictionary<string, object> { ["n"] = 3 });
                GalroZa.TraceEvent("fw_plain");
            });
            // Parameter values are logged as strings, so 3 becomes "3"; an event without
            // parameters logs {}.
            Assert.Contains("onEvent fw_level {\"n\":\"3\"}", log);
            Assert.Contains("onEvent fw_plain {}", log);

            var loop = new List<object>();
            // A list that contains itself cannot be serialized; ToJson gives "" instead of
            // throwing, and each ToObject call on null, empty or malformed input gives null.
            loop.Add(loop);
            Assert.Equal((null, null, null, null, ""), (JsonParser.ToObject<WXUserInfo>(null), JsonParser.ToObject<BootVersion>("{bad"),
                JsonParser.ToObject(""), JsonParser.ToObject("[1,"), JsonParser.ToJson(loop)));

            var quiet = TestGame.Captured(() => { Log.D("fw_d"); Log.E("fw_e"); });
            Log.Enabled = true;
            var loud = TestGame.Captured(() => { Log.D("fw_d"); Log.W("fw_w"); Log.E("fw_e"); });
            Log.Enabled = false;
            // Disabled, Log writes nothing even for errors; enabled, every line gets the [JA]
            // prefix and W and E add Warning: and Error:. Carriage returns are removed so the
            // check holds with either line ending.
            Assert.Equal(("", "[JA] fw_d\nWarning: [JA] fw_w\nError: [JA] fw_e\n"), (quiet, loud.Replace("\r", "")));
        }

        [Fact]
        public void UiHelpersDriveTheirViews()
        {
            TestGame.Start();
            // Each view gets a RectTransform parented under the UI canvas with worldPositionStays
            // false, keeping its local layout relative to the canvas.
            Func<string, GameObject> node = n =>
            {
                var go = new GameObject(n, typeof(RectTransform));
                go.transform.SetParent(UIMan.Instance.UICanvas.transform, false);
                return go;
            };

            var num = node("fw_num").AddComponent<UITextMeshPro>();
            // The long overload shows the start value at once and the end value after its 0.5 s;
            // the float overload puts two decimals into the given pattern, checked midway and at
            // the end.
            num.RollNum(0L, 100L, 0.5f);
            Assert.Equal("0", num.text);
            Player.Run(0.6f);
            Assert.Equal("100", num.text);
            num.RollNum(1.5f, 3f, 0.5f, "{0}元");
            Player.Run(0.25f);
            Assert.Matches(@"^\d\.\d\d元$", num.text);
            Player.Run(0.35f);
            Assert.Equal("3.00元", num.text);
            // 75 seconds shows as minutes and seconds, 01:15.
            num.SetTimeText(75);
            Assert.Equal("01:15", num.text);

            var btnGo = node("fw_btn");
            btnGo.AddComponent<Image>();
            var btn = btnGo.AddComponent<UIButton>();
            int clicks = 0;
            btn.AddListener(() => clicks++);
            var at = btnGo.transform.position;
            // Touching at the button's own position presses it and scales it to 0.9; release
            // brings it back to 1.
            TestGame.Run($"touch {at.x} {at.y}", "wait 0.3");
            Assert.Equal(0.9f, btnGo.transform.localScale.x, 3);
            TestGame.Run("release", "wait 0.3");
            Assert.Equal(1f, btnGo.transform.localScale.x, 3);
            TestGame.Run("click fw_btn");
            Assert.Equal(1, clicks);
            TestGame.Run("wait 1", "click fw_btn");
            Assert.Equal(2, clicks);
            // Neither this press dragged off to (10, 10) before release nor the click on the
            // disabled button below adds to clicks, which stays 2.
            TestGame.Run("wait 1", $"touch {at.x} {at.y}", "touch 10 10", "release", "wait 0.1");
            btn.interactable = false;
            TestGame.Run("click fw_btn");
            Assert.Equal(2, clicks);

            var times = new List<float>();
            float v = 0;
            var tween = DOTween.To(() => v, x => v = x, 1f, 0.5f);
            // The button only hosts the coroutine. Times are taken at tween start, at position
            // 0.25 and at completion, measured from the first and rounded to 0.05 s: 0, 0.25, 0.5.
            btn.StartCoroutine(Waits(tween, times));
            Player.Run(1.5f);
            Assert.Equal("0 0.25 0.5", string.Join(" ", times.ConvertAll(t => MathF.Round((t - times[0]) * 20) / 20)));

            var icon = node("fw_icon").AddComponent<Image>();
            icon.SetSprite("hongbao", SpritesType.SignInAtlas);
            // Greying swaps the image material to one using the UI/Default Grey shader.
            icon.SetUIGray();
            Assert.Equal(("hongbao", "UI/Default Grey"), (icon.sprite.name, icon.material.shader.name));

            var panel = node("fw_mask").AddComponent<Image>();
            panel.gameObject.SetActive(false);
            icon.rectTransform.anchoredPosition = new Vector2(100, 200);
            // The mask is centred on the icon's anchored position (100, 200); its radius shrinks
            // from the farthest-corner distance to 50 within 0.6 s, and the panel hides within the
            // following second. Its values are read from the material's private _props dictionary.
            GSingleton<CircleMaskController>.Instance.PlayAnimation(panel, icon, 50);
            var props = (Dictionary<string, object>)Private(panel.material, "_props");
            Assert.Equal((true, new Vector4(100, 200, 0, 0)), (panel.gameObject.activeSelf, props["_Center"]));
            // From the farthest canvas corner, (-540, -960).
            Assert.Equal(Math.Sqrt(640 * 640 + 1160 * 1160), (float)props["_Slider"], 1);
            Player.Run(0.6f);
            Assert.Equal((50f, true), ((float)props["_Slider"], panel.gameObject.activeSelf));
            Player.Run(1f);
            Assert.False(panel.gameObject.activeSelf);

            var scroll = node("fw_scroll").AddComponent<ScrollRect>();
            scroll.content = (RectTransform)node("fw_content").transform;
            var layout = scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
            layout.spacing = 10;
            layout.padding = new RectOffset { top = 20, bottom = 20 };
            // One row needs 288 plus 20 + 20 padding, 328; three rows would need 3 × 288 + 2 × 10
            // + 40 = 924, so the height stops at 638, the second argument.
            scroll.UpdateHeight(1, 638, 0, 288);
            var one = ((RectTransform)scroll.transform).sizeDelta.y;
            scroll.UpdateHeight(3, 638, 0, 288);
            Assert.Equal((328f, 638f), (one, ((RectTransform)scroll.transform).sizeDelta.y));

            var spineGo = node("fw_spine");
            spineGo.AddComponent<Spine.Unity.SkeletonGraphic>();
            var spine = spineGo.AddComponent<SpineAnimation>();
            foreach (var (name, loop) in new[] { ("in", false), ("show", false), ("idle", true), ("out", false) })
            {
                spine.Process.Add(new SpineProcessConfig { name = name, isLoop = loop });
            }
            // Half a second takes the sequence past in, show and idle; _index 3 is the out entry.
            Player.Run(0.5f);
            // Spine raises Complete after each loop too, so the looping entry hands on.
            Assert.Equal(3, (int)Private(spine, "_index"));
        }

        /// <summary>
        /// Notes Time.time at each of the three DOTween yield points so their spacing can be
        /// checked.
        /// </summary>
        private static IEnumerator Waits(Tween tween, List<float> times)
        {
            yield return new Cy.WaitForStart(tween);
            times.Add(Time.time);
            yield return new Cy.WaitForPosition(tween, 0.25f);
            times.Add(Time.time);
            yield return new Cy.WaitForCompletion(tween);
            times.Add(Time.time);
        }
    }
}
