/*
 * Runs a drop-and-merge ball game on the main window: touches slide the waiting ball sideways and
 * release it, then a new ball is fetched from a pool and animated in. Each frame UpdateAllBalls
 * ticks the physics balls, compares their tops with the level's warning and dead lines, and
 * returns queued balls to the pool after the loop, so removals never happen while _balls is
 * iterated. Equal-value collisions are stacked and merged one at a time by a coroutine that
 * upgrades the lower ball, adds score and checks the level's target value. Winning or losing
 * clears the board through the window's transition and restarts a level, while hammer and bomb
 * skills remove chosen balls and physics parameters persist in PlayerPrefs. Create has to run
 * first and StartLevel before per-frame updates matter, since UpdateAllBalls reads the loaded
 * level view.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using SYROTO;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using Spine.Unity;
using Spine;
 
namespace Game
{
    /// <summary>
    /// Attached at runtime to the main game window by Create; the static Instance points at the
    /// component set last by Awake or Create.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Shortcuts to shared singletons, looked up on each access rather than cached.
        /// </summary>
        private UserMan User { get { return GSingleton<UserMan>.Instance; } }
        private UIMan UI { get { return UIMan.Instance; } }
        private SoundMan Sound { get { return GSingleton<SoundMan>.Instance; } }
        private VibrationMan Vibration { get { return GSingleton<VibrationMan>.Instance; } }
        //渠道
        private Vendor _Vendor { get { return Vendor.Instance; } }
        //总物种数
        private const int SpeciesNum = 5;
        //阻挡提示时间
        private float adviceTime = 0;
        //弹窗使用提示
        private PopupPromptUse _promptUse;
 
 
        /// <summary>
        /// Runs every frame from Update. The count includes the waiting ball, so the timer runs
        /// once six or more balls are fetched. After 10 seconds the use-prompt popup opens, unless
        /// a popup is showing, the game is not playing, a skill is active or the finger is down.
        /// </summary>
        private void UpdateAdvice()
        {
            //建议5个以上球时
            if (_balls.Count > SpeciesNum)
            {
                // Time is added before the guards, so seconds spent behind a popup or during a
                // drag still count, and the prompt can open as soon as the blocking condition
                // ends.
                this.adviceTime += Time.deltaTime;
                if (this.adviceTime < 10)
                {
                    return;
                }
 
                if (PopupBase.IsShowPopup)
                {
                    return;
                }
 
                if (IsPlayingState==false)
                {
                    return;
                }
 
                if (_skillType != SkillType.None)
                {
                    return;
                }
 
                if (this._isMouseDown)
                {
                    return;
                }
                // Kept so HidePromptUse can close this popup later.
                this._promptUse = UI.OpenPopup<PopupPromptUse>(G.Address.PopupPromptUse, true);
            }
            else
            {
                // Falling back to five or fewer balls restarts the wait from zero.
                this.ResetAdviceTime();
            }
        }
 
        public void ResetAdviceTime()
        {
            this.adviceTime = 0;
        }
 
        /// <summary>
        /// Closes the prompt if one is open and restarts the advice timer, so another full 10
        /// seconds of crowding is needed before it can reappear.
        /// </summary>
        public void HidePromptUse()
        {
            if (this._promptUse != null)
            {
                this._promptUse.HidePanel();
            }
            this._promptUse = null;
            this.ResetAdviceTime();
        }
 
        private static GameController _instance;
        /// <summary>
        /// Every ball in play, the waiting ball included once fetched; a ball leaves this list only
        /// through SaveBallToPool.
        /// </summary>
        private List<GameBallBase> _balls;
        /// <summary>
        /// Balls queued by CollectBall or by board clearing; drained into the pool at the end of
        /// UpdateAllBalls.
        /// </summary>
        private List<GameBallBase> _disposedBalls;
        /// <summary>
        /// Inactive balls reused by GetBallFromPool before a new one is instantiated.
        /// </summary>
        private Stack<GameBallBase> _poolBalls;
 
        private WindowGameMain _window;
 
        /// <summary>
        /// Last uid handed out by GenUid; FindBall matches collider names of the form
        /// ball_&lt;uid&gt; against the uids.
        /// </summary>
        private int _lastUid;
        private int _curLevelId;
        /// <summary>
        /// Highest ball value on the board this level, recomputed from restored balls and raised by
        /// merges.
        /// </summary>
        private int _ballValueMax;
        private GameObject _ballPrefab;
        private GameLevelBase _curGameLevel;
        private GameConfig _gameConfig;
        private LevelConfig _levelConfig;
 
        /// <summary>
        /// The ball waiting at the top for the player; null from a drop until the next ball's Enter
        /// animation completes, which makes drags and skills do nothing in between.
        /// </summary>
        private GameBallBase _curBall;
 
        private SpriteAtlas _atlas;
        /// <summary>
        /// Spawn position of new balls and parking position of pooled ones.
        /// </summary>
        private Vector3 _startPos;
        /// <summary>
        /// Warning and dead lines are read from the level's nodes in LoadGameLevel and compared
        /// with each ball's Top.
        /// </summary>
        private Vector2 _warningPos;
        private int _warningNum;
        private Vector2 _deadPos;
 
        //分数
        private int _score;
        /// <summary>
        /// The setter passes the old and the new value to the window before storing, so it needs
        /// _window to be set.
        /// </summary>
        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                this._window.SetScoreNumber(this._score, value);
                _score = value;
            }
        }
        //游戏状态
        private GameState _state;
 
        public static GameController Instance
        {
            get
            {
                return _instance;
            }
        }
 
        public LevelConfig LevelConfig
        {
            get
            {
                return _levelConfig;
            }
        }
 
        public SpriteAtlas Atlas
        {
            get
            {
                return _atlas;
            }
        }
 
        public bool IsPlayingState
        {
            get
            {
                return _state == GameState.Playing;
            }
        }
 
        /// <summary>
        /// Opens the main window and attaches this component to it; on an active object Awake runs
        /// inside AddComponent and sets up lists and assets. Init comes after _window is assigned
        /// because InitPools reads the window's FxNode.
        /// </summary>
        public static GameController Create()
        {
            var wGameMain = UIMan.Instance.OpenWindow<WindowGameMain>(G.Address.WindowGameMain, UILayer.Content, true);
            
            //方便调试
            _instance = wGameMain.AddComponent<GameController>();
            _instance._window = wGameMain;
            _instance.Init();
            return _instance;
        }
 
        /// <summary>
        /// Starts in the Enter state, which keeps input and loss checks off until StartLevel's
        /// delay switches to Playing.
        /// </summary>
        private void Awake()
        {
            _lastUid = 0;
            _instance = this;
            _balls = new List<GameBallBase>(50);
            _poolBalls = new Stack<GameBallBase>(50);
            _disposedBalls = new List<GameBallBase>(10);
            _startPos = new Vector3(0, 1300, 0);
            _gameConfig = GameConfig.Instance;
            _atlas = ResMan.LoadSpriteAtlas(G.Address.AtlasGameMain);
            _state = GameState.Enter;
            _ballPrefab = ResMan.LoadGameObject(G.Address.GameBall);
        }
 
        private GamePointNodeBase _pointNode;
 
        private void Init()
        {
            InitPools();
        }
 
        private Vector2 _touchPos;
        private bool _isMouseDown = false;
 
        /// <summary>
        /// Per frame: ball updates, height checks and pool draining first, then touch input, then
        /// the advice timer.
        /// </summary>
        private void Update()
        {
            UpdateAllBalls();
            OnInputCheck();
            UpdateAdvice();
        }
 
        /// <summary>
        /// Only the first touch is read, and only while Playing and not over UI. Began and Moved
        /// both drag the waiting ball; Ended or Canceled release it.
        /// </summary>
        private void OnInputCheck()
        {
            if (this._state != GameState.Playing)
            {
                return;
            }
 
            // The parameterless check covers the mouse pointer; the fingerId check below covers
            // the touch itself.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
 
            if (Input.touches.Length == 0)
            {
                return;
            }
 
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
            this._touchPos = ScreenPosToLocal(Input.touches[0].position);
            //鼠标移动中
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved)
            {
                this.OnDrag(this._touchPos);
                return;
            }
 
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                this.OnRelease(_touchPos);
            }
        }
 
        /// <summary>
        /// Converts a screen point into BallNode's local space through the UI camera; balls are
        /// instantiated under BallNode, so the result compares directly with their LocalPosition.
        /// </summary>
        private Vector2 ScreenPosToLocal(Vector3 screenPos)
        {
            Vector2 gameMousePos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
            this._window.BallNode,screenPos, UI.UICamera, out gameMousePos);
            return gameMousePos;
        }
 
        /// <summary>
        /// Marks the press even while a skill is active, so the following release still reaches
        /// OnRelease and can finish the hammer. Only x follows the finger; the waiting ball keeps
        /// its entry height. The aim pointer moves along and the sight ray is cast again.
        /// </summary>
        private void OnDrag(Vector2 pos)
        {
            if (_curBall == null)
            {
                return;
            }
            this._isMouseDown = true;
            if (this._skillType != SkillType.None)
            {
                return;
            }
            var targetBallPos = _curBall.LocalPosition;
            targetBallPos.x = pos.x;
            _curBall.LocalPosition = targetBallPos;
            this._pointNode.MovePoint(pos.x);
            this.OnRefreshSights();
        }
 
        /// <summary>
        /// A release without a drag on a waiting ball is ignored. With the hammer armed the release
        /// picks its target instead of dropping. Otherwise the waiting ball starts falling,
        /// _curBall is cleared and the next ball begins its Enter animation.
        /// </summary>
        private void OnRelease(Vector2 pos)
        {
            if (!this._isMouseDown)
            {
                return;
            }
            this._isMouseDown = false;
            if (this._skillType == SkillType.Hammer)
            {
                this.OnHammerMouseUp();
                return;
            }
            this.ResetAdviceTime();
            if (_curBall != null)
            {
                Sound.Play(Sound.SFX.Fire,0f,1f);
                _curBall.StartDrop();
                _curBall = null;
                NewBallEnter();
            }
            this._pointNode.StopMovePoint();
        }
 
        /// <summary>
        /// Returns 1, 2, 3 and so on, wrapping back to 1 after int.MaxValue, so uids stay positive
        /// and -1 can mean no ball in BallNameToUID.
        /// </summary>
        public int GenUid()
        {
            if (_lastUid < int.MaxValue)
            {
                _lastUid++;
            }
            else
            {
                _lastUid = 1;
            }
            return _lastUid;
        }
 
        public BallConfig GetBallConfig(int id)
        {
            return this._gameConfig.balls.Get(id);
        }

        public BallConfig GetBallConfigByValue(int value)
        {
            return this._gameConfig.balls.GetByValue(value);
        }

        /// <summary>
        /// Instantiates the prefab under BallNode, parks it at _startPos with physics off and gives
        /// it a fresh uid. Returns null when the id has no config or the prefab failed to load.
        /// </summary>
        private GameBallBase CreateNewBall(int id = 1)
        {
            var config = GetBallConfig(id);
            if (config != null && this._ballPrefab != null)
            {
                GameBallBase ball = UIMan.Instance.UI.AddSubUI<GameBallBase>(UnityEngine.Object.Instantiate(this._ballPrefab, _window.BallNode));
                ball.Controller = this;

                ball.LocalPosition = this._startPos;
                ball.PhysicsEnabled = false;
                ball.InitWithData(config, this.GenUid(), false);
                return ball;
            }
            return null;
        }
 
        /// <summary>
        /// Removes every "ball_" and parses the rest: "ball_42" gives 42, while null, empty or
        /// non-numeric names give -1.
        /// </summary>
        public int BallNameToUID(string name)
        {
            int uid = -1;
            if (!string.IsNullOrEmpty(name) && int.TryParse(name.Replace("ball_", ""), out uid))
            {
                return uid;
            }
            return -1;
        }
 
        /// <summary>
        /// Linear search by uid; names that parse to -1 find nothing, because GenUid never issues
        /// -1.
        /// </summary>
        public GameBallBase FindBall(string name)
        {
            return this._balls.FirstOrDefault(b => b.UID == BallNameToUID(name));
        }
 
        /// <summary>
        /// Skipped entirely after losing, so the game-over coroutine owns the balls then. Only
        /// balls with physics on and not marked WillDisposed are ticked, so the waiting ball never
        /// counts. While Playing, a ball above the warning line that has lost drop protection
        /// counts as a warning, and above the dead line it calls OnGameLose; the state then becomes
        /// Lose, so later balls in the same loop stop counting.
        /// </summary>
        private void UpdateAllBalls()
        {
            if (this._state == GameState.Lose)
            {
                return;
            }
            this._warningNum = 0;
            foreach (var ball in this._balls)
            {
                if (ball != null && !ball.WillDisposed && ball.PhysicsEnabled)
                {
                    ball.Update();
                    if (this._state == GameState.Playing && ball.Top > this._warningPos.y && ball.DropProtected == false)
                    {
                        _warningNum++;
                        if (ball.Top > this._deadPos.y)
                        {
                            OnGameLose();
                        }
                    }
                }
            }
 
            // One warning ball shows the level warning; none hides it again, every frame.
            if (this._warningNum > 0)
            {
                this._curGameLevel.ShowWarning();
            }
            else
            {
                this._curGameLevel.HideWarning();
            }
 
            // Pooling happens after the loop because SaveBallToPool removes balls from _balls.
            if (this._disposedBalls.Count > 0)
            {
                foreach (var ball in this._disposedBalls)
                {
                    this.SaveBallToPool(ball);
                }
                this._disposedBalls.Clear();
            }
        }

        /// <summary>
        /// Keeps the values of {2, 4, 8, 16, 32} strictly below _ballValueMax: a maximum of 16
        /// gives {2, 4, 8}, a maximum of 0 or 2 gives the fallback {2}.
        /// </summary>
        private int[] GetDropRange()
        {
            int[] dropRange = new int[] { 2, 4, 8, 16, 32 };
            List<int> range = new List<int>(dropRange.Length);
            for (int i = 0; i < dropRange.Length; i++)
            {
                if (dropRange[i] < _ballValueMax)
                {
                    range.Add(dropRange[i]);
                }
            }
            if (range.Count == 0)
            {
                range.Add(2);
            }
            return range.ToArray();
        }

        /// <summary>
        /// With id 0 the value comes from the level's dropValues: the first entry while _balls is
        /// empty, otherwise a random index, since Random.Range excludes the upper bound for ints.
        /// If no config has that value, id 1 is used. dropValues needs at least one entry.
        /// </summary>
        private GameBallBase GetNextBall(int id = 0)
        {
            if (id == 0)
            {
                id = 1;
                int rand = 0;
                if (_balls.Count >0)
                {
                    rand = UnityEngine.Random.Range(0, this._levelConfig.dropValues.Length);
                }
                var config = _gameConfig.balls.GetByValue(_levelConfig.dropValues[rand]);
                if (config != null)
                {
                    id = config.id;
                }
            }
            return this.FetchBall(id);

        }

        /// <summary>
        /// Removal is deferred to the end of UpdateAllBalls; queuing the same ball twice only pools
        /// it once.
        /// </summary>
        public void CollectBall(GameBallBase ball)
        {
            this._disposedBalls.Add(ball);
        }

        /// <summary>
        /// Returns a ball to the pool and removes it from the active list. Callers must not do this
        /// while iterating _balls. A ball no longer in the active list is in the pool already.
        /// </summary>
        private void SaveBallToPool(GameBallBase ball)
        {
            if (!this._balls.Contains(ball))
            {
                return;
            }
            ball.Restored();
            this._balls.Remove(ball);
            this._poolBalls.Push(ball);
            ball.LocalPosition = this._startPos;
        }

        /// <summary>
        /// Returns null when the pool is empty or the id has no config; in the second case nothing
        /// is popped. A reused ball is reactivated at scale 1, since game over shrinks balls to 0,
        /// and gets a new uid, so callbacks holding the old uid can tell it was recycled.
        /// </summary>
        private GameBallBase GetBallFromPool(int id)
        {
            if (_poolBalls.Count > 0)
            {
                var config = GetBallConfig(id);
                if (config == null)
                {
                    return null;
                }
                var ball = this._poolBalls.Pop();
                ball.Active = true;
                ball.Scale = 1;
                ball.InitWithData(config, this.GenUid(), false);
                return ball;
            }
            return null;
        }

        /// <summary>
        /// Pool first, then a new instance; either way the ball is appended to _balls and counts
        /// for the advice and skill checks from now on.
        /// </summary>
        private GameBallBase FetchBall(int id)
        {
            var ball = GetBallFromPool(id);
            if (ball == null)
            {
                ball = CreateNewBall(id);
            }
            _balls.Add(ball);
            return ball;
        }

        /// <summary>
        /// Snapshot of the balls with physics on, so the waiting ball is skipped, as config id plus
        /// local position for the user data.
        /// </summary>
        public List<UserBallInfo> OutputBallInfo()
        {
            var list = new List<UserBallInfo>(this._balls.Count);
            foreach (var ball in this._balls)
            {
                if (ball.PhysicsEnabled)
                {
                    var userBallInfo = new UserBallInfo();
                    userBallInfo.id = ball.Config.id;
                    userBallInfo.SetLocalPosition(ball.LocalPosition);
                    list.Add(userBallInfo);
                }
            }
            return list;
        }

        /// <summary>
        /// Recreates saved balls with physics on. When continuing, each one is lifted by half the
        /// screen height in pixels, so on a 1920-pixel-high screen y rises by 960 and the balls
        /// fall back in. _ballValueMax is reset and rebuilt from these balls.
        /// </summary>
        private void InitBallInfo(List<UserBallInfo> ballInfo, bool continueLevel = false)
        {
            this._ballValueMax = 0;
            foreach (var info in ballInfo)
            {
                GameBallBase ball = this.FetchBall(info.id);
                var localPosition = info.GetLocalPosition();
                if (continueLevel)
                {
                    localPosition.y += UnityEngine.Screen.height * 0.5f;
                }
                ball.LocalPosition = localPosition;
                ball.PhysicsEnabled = true;
                if (ball.Value > this._ballValueMax)
                {
                    this._ballValueMax = ball.Value;
                }
            }
        }
 
        /// <summary>
        /// Picks the highest-value ball; on equal values a later ball replaces the pick, because
        /// the comparison is &lt;=. The waiting ball is never picked as a replacement. Returns null
        /// on an empty list.
        /// </summary>
        private GameBallBase GetMaxBallBase()
        {
            GameBallBase maxBallBase = null;
            for (int i = 0; i < this._balls.Count; i++)
            {
                if (maxBallBase == null)
                {
                    maxBallBase = this._balls[i];
                }
                else
                {
                    if (maxBallBase.Value <= this._balls[i].Value && this._balls[i] != this._curBall)
                    {
                        maxBallBase = this._balls[i];
                    }
                }
            }
            return maxBallBase;
        }

        /// <summary>
        /// 炸弹取3个球球
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private GameBallBase[] GetRandomBalls(int num)
        {
            var ballList = new GameBallBase[num];
            var curIndex = 0;
            if (_balls.Count < 4)
            {
                for (int i = 0; i < _balls.Count; i++)
                {
                    if (_balls[i] != _curBall)
                    {
                        ballList[curIndex] = (_balls[i]);
                        curIndex++;
                    }
                    if (curIndex >= num)
                    {
                        break;
                    }
                }

                return ballList;
            }

            // Keeps drawing until the last slot is filled; Contains rejects a ball already chosen.
            while (ballList[num - 1] == null)
            {
                var rand = GSingleton<ToolsMan>.Instance.GetRandomNumber(0, _balls.Count);
                if (!ballList.Contains(_balls[rand]) && _balls[rand] != _curBall)
                {
                    ballList[curIndex] = _balls[rand];
                    curIndex++;
                }
            }
            return ballList;
        }
 
        /// <summary>
        /// The level view is built only on the first call; later calls only record the level id and
        /// hide the warning, keeping the ground, warning and dead positions from the first load.
        /// GroundPos is the ground node's anchored position lowered by half the fitted screen
        /// height.
        /// </summary>
        private void LoadGameLevel()
        {
            this._curLevelId = this._levelConfig.id;
            if (this._curGameLevel != null)
            {
                _curGameLevel.HideWarning();
                return;
            }
            this._curGameLevel = _window.LoadGameLevel(1);
            this._curGameLevel.GroundPos = this._window.GroundNode.anchoredPosition - new Vector2(0, UI.FitScreenSize.y * 0.5f);
            this._warningPos = this._curGameLevel.WarningNode.anchoredPosition;
            this._deadPos = this._curGameLevel.DeadNode.anchoredPosition;
            this._curGameLevel.HideWarning();
            Sound.PlayMusic(Sound.GetBGMKey("bgm_1"), 0f);
            this._window.ShowBird();
        }
        /// <summary>
        /// 动画效果
        /// </summary>
        public void ShowTargetAnimation()
        {
            if (this.User.IsGuide)
            {
                return;
            }
            //第四个球球是32时 特殊处理
            if (_levelConfig.targetValue == 32)
            {
                UI.OpenPopup<PopupGuideBall>(G.Address.PopupGuideBall,true).InitData(this._levelConfig, this._window.TrageBubbleNodePos);
                return;
            }
            UpdateTargetIcon();
        }
        
        /// <summary>
        /// Sprite names are built from the value: a target of 64 looks up "ball_n64a" and "txt_64"
        /// in the game atlas.
        /// </summary>
        public void UpdateTargetIcon()
        {
            var targetSp = GetBallSprite(this._levelConfig.targetValue);
            var numSp = GetNumberSprite(_levelConfig.targetValue);
            this._window.UpdateTargetInfo(targetSp, numSp);
        }

        /// <summary>
        /// The ball becomes _curBall only in the Enter completion callback, so input during the
        /// animation does nothing.
        /// </summary>
        private void NewBallEnter()
        {
            var ball = this.GetNextBall();
            ball.Enter(this._curGameLevel.EnterPos, () =>
            {
                this._curBall = ball;
            });
        }
 
        /// <summary>
        /// Returns null when the atlas failed to load.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (this._atlas == null)
            {
                return null;
            }
            return _atlas.GetSprite(name);
        }
 
        public Sprite GetBallSprite(int value)
        {
            return GetSprite(string.Format("ball_n{0}a",value));
        }

        public Sprite GetNumberSprite(int value)
        {
            return GetSprite(string.Format("txt_{0}", value));
        }

        /// <summary>
        /// Goes through the Score setter so the window shows the change.
        /// </summary>
        private void AddScore(int points)
        {
            this.Score = this.Score + points;
        }

        /// <summary>
        /// Looks the level up by id and starts it fresh; an unknown id is logged and nothing
        /// starts.
        /// </summary>
        public void StartLevel(int levelId = 1)
        {
            LevelConfig config = this._gameConfig.levels.Get(levelId);
            if (config == null)
            {
                GLog.D("找不到LevelConfig!!! ", "red");
                return;
            }
            this.StartLevel(config, false);
        }

        /// <summary>
        /// Resets merge bookkeeping, makes sure the level view exists, sends in the first ball,
        /// creates the aim pointer, applies physics parameters, restores saved balls and score,
        /// then switches to Playing after 0.5 s, or 1 s when continuing. LoadGameLevel must come
        /// first, because NewBallEnter, ResetSights and InitPhysicParams all read _curGameLevel.
        /// </summary>
        public void StartLevel(LevelConfig config, bool continueLevel = false)
        {
            // Enter keeps input and loss checks off until the delayed switch below.
            this._state = GameState.Enter;
            this._levelConfig = config;
            if (this._levelConfig == null)
            {
                GLog.D("找不到LevelConfig!!! ", "red");
            }
            this._isOnMerging = false;
            this._comboNumber = 0;
            this._mergedValue = 0;
            this._ballValueMax = 0;
 
            this.LoadGameLevel();
            // Called before the saved balls are restored, so when the board was just cleared the
            // first ball uses the first dropValues entry.
            this.NewBallEnter();
            //重置准星以避免影响物理
            this.ResetSights();
            this.ShowTargetAnimation();
            InitPhysicParams();
            // Saved balls are restored on every start; for a continued level InitBallInfo lifts
            // them above the board.
            var ballInfo = this.User.UserData.balls;
            if (ballInfo != null)
            {
                this.InitBallInfo(ballInfo, continueLevel);
            }
 
            //分数信息
            this.Score = User.UserData.score;
            UI.OnHideLoadNode();
            var startDelay = 0.5f;
            //过关 保留数据过关
            if (continueLevel)
            {
                startDelay = 1f;
            }
            UI.Delay(startDelay, () =>
            {
                // A level already won on its kept board stays won.
                if (this._state == GameState.Enter)
                {
                    this._state = GameState.Playing;
                }
 
                if (this.User.IsGuide)
                {
                    // 游戏开始新手指引
                    UI.OpenPopup<PopupGuideHand>(G.Address.PopupGuideHand, true);
                }
            });
        }
 
        /// <summary>
        /// Wins using the highest-value ball in play as the target shown in the success popup, so
        /// at least one ball with a value above 0 is needed. Unlike OnGameWin it skips the state
        /// guard, target hiding, prompt hiding and the reward and report calls.
        /// </summary>
        public void DebugOnGameWin()
        {
            var maxValue = 0;
            GameBallBase maxValueBall = null;
            foreach (var ball in this._balls)
            {
                if (ball.Value > maxValue)
                {
                    maxValue = ball.Value;
                    maxValueBall = ball;
                }
            }
            if (this._curBall != null)
            {
                this.SaveBallToPool(this._curBall);
                this._curBall = null;
            }
            this._state = GameState.Win;
            this.User.Save();
            this._pointNode.StopMovePoint();
            this.OnEnterNextLevel(maxValueBall.Config, maxValueBall.Position);
 
        }
        
        ///过关
        public void OnGameWin(BallConfig ballConfig,Vector3 ballPos)
        {
            if (this._state == GameState.Lose || this._state == GameState.Win)
            {
                return;
            }
            if (this._curBall != null)
            {
                this.SaveBallToPool(this._curBall);
                this._curBall = null;
            }
            this._state = GameState.Win;
            User.Save();
            
            _window.HideTargetBall();
            HidePromptUse();
            this._pointNode.StopMovePoint();
            OnEnterNextLevel(ballConfig, ballPos);

            GSingleton<RedPacketMan>.Instance.OnTargetEvent(ballConfig.id);
            _Vendor.ReportWatermelon();
        }
        //游戏失败
        public void OnGameLose()
        {
            if (_state == GameState.Lose)
            {
                return;
            }
            this._state = GameState.Lose;
            GLog.D("----- OnGameLose -----", "");
            HidePromptUse();
            StartCoroutine("OnGameOver");
        }
 
        /// <summary>
        /// Advances _levelConfig to the level after the current id right away. When the success
        /// popup finishes, the window's out transition first queues every ball and drains them,
        /// then starts the new level as a continuation.
        /// </summary>
        private void OnEnterNextLevel(BallConfig ballConfig, Vector3 ballPos)
        {
            this._levelConfig = this._gameConfig.levels.GetNext(this._curLevelId);
            UIMan.Instance.OpenPopup<WindowSuccess>(G.Address.WindowSuccess,true).PlaySuccess(_window.TrageBubbleNodePos, ballConfig, ballPos, () =>
            {
                this._window.OnUIWinningOut(() =>
                {
                    //清掉球球
                    _disposedBalls.AddRange(this._balls);
                    // Drained at once so every ball is back in the pool before StartLevel fetches
                    // again.
                    this.UpdateAllBalls();
                    Sound.Play(Sound.SFX.FinishTarget, 0, 1);
                }, () =>
                {
                    this.StartLevel(this._levelConfig, true);
                }, true);
            });
        }
 
        /// <summary>
        /// Same flow as the method above without the success popup, after a half-second wait.
        /// </summary>
        private IEnumerator OnEnterNextLevel()
        {
            this._levelConfig = this._gameConfig.levels.GetNext(this._curLevelId);
 
            yield return new WaitForSeconds(0.5f);
            this._window.OnUIWinningOut(() =>
                {
                    //清掉球球
                    _disposedBalls.AddRange(this._balls);
                    this.UpdateAllBalls();
                }, () =>
                {
                    this.StartLevel(this._levelConfig, true);
                }, true);
 
        }

        /// <summary>
        /// Sets the next level back to level 1 and focuses a circle mask on the highest ball other
        /// than the waiting one. After 1.5 s the balls are grayed, stopped and shrunk from top to
        /// bottom, 0.2 s apart; drop-protected balls are hidden at once without waiting. The
        /// failure popup's callback resets progress and score, clears the board and starts level 1
        /// as a continuation.
        /// </summary>
        private IEnumerator OnGameOver()
        {
            this._levelConfig = this._gameConfig.levels.Get(1);
            //先找最后一个球
            var maxTop = -999f;
            // Seeded with the first ball so topBall is set even when no other ball is higher;
            // _balls must hold at least one ball.
            GameBallBase topBall = this._balls[0];
            for (int i = 0; i < this._balls.Count; i++)
            {
                // The waiting ball is not on the stack, wherever it stands in the list.
                if (this._balls[i] != this._curBall && maxTop < this._balls[i].Top)
                {
                    maxTop = this._balls[i].Top;
                    topBall = this._balls[i];
                }
            }
            GSingleton<CircleMaskController>.Instance.PlayAnimation(_window.CircleMask, topBall.BallImage, topBall.Radius);
            yield return new WaitForSeconds(1.5f);
            var interval = 0.2f;
            // Sorted by y in descending order, so the bubbles run from the top of the stack down.
            this._balls.Sort((GameBallBase a, GameBallBase b) => { return a.LocalPosition.y > b.LocalPosition.y ? -1 : a.LocalPosition.y < b.LocalPosition.y ? 1 : 0; });
            for (int i = 0; i < this._balls.Count; i++)
            {
                var ball = this._balls[i];
                if (ball.DropProtected)
                {
                    ball.Active = false;
                }
                else
                {  //气泡从座上往下
                    ball.SetBallGray();
                    ball.PhysicsEnabled = false;
                    ShowTXBubble(ball.LocalPosition);
                    ball.Transform.DOScale(0, 0.2f);
                    yield return new WaitForSeconds(interval);
                }
            }
            yield return new WaitForSeconds(0.05f);
            Sound.Play(Sound.SFX.EndTurn, 0, 1);
            UIMan.Instance.OpenPopup<WindowFailure>(G.Address.WindowFailure, true).CallBack = () =>
            {
                this._window.OnUIWinningOut(() =>
                {
                    //重置资料
                    this.User.UserData.level = 1;
                    this.User.UserData.score = 0;
                    this.Score = 0;
 
                    // Leaving Lose is needed before the next lines, since UpdateAllBalls returns
                    // early while in Lose and would not drain the queued balls.
                    this._state = GameState.Enter;
                    _disposedBalls.AddRange(this._balls);
                    this.UpdateAllBalls();
                    _window.HideTargetBall();
 
                },() => {
                    this.User.Save();
                    this.StartLevel(this._levelConfig, true);
                },false);
            };
 
        }

        /// <summary>
        /// Creates the aim pointer only once, anchored at the entry height; later calls change
        /// nothing.
        /// </summary>
        private void ResetSights()
        {
            if (_pointNode == null)
            {
                _pointNode = this.UI.AddSubUI<GamePointNodeBase>(this._window.PointerNode);
                _pointNode.SetAnchorDrop(_curGameLevel.EnterPos.y);
            }
        }

        private void RefreshPointNode()
        {
        }

        /// <summary>
        /// Casts 500 units down from the pointer center and hands the hit point to the pointer;
        /// with no hit the returned RaycastHit2D is empty and its point is the zero vector.
        /// </summary>
        private void OnRefreshSights()
        {
            this._pointNode.SetPointerHeight(Physics2D.Raycast(_pointNode.PointerCenter.position, -_pointNode.PointerCenter.up, 500).point);
        }


        /// <summary>
        /// Vertical offset at which the waiting ball would touch a circle collider: sqrt((r1 +
        /// r2)^2 - dx^2). Radii 50 and 30 with dx 48 give sqrt(6400 - 2304) = 64. Returns 0 for
        /// objects without a CircleCollider2D, and Mathf.Sqrt gives NaN when the horizontal gap
        /// exceeds the radius sum.
        /// </summary>
        private float GetSightHeight(Transform curHit)
        {
            float hitRadius = 0;
            float distance = 0;
            float Height = 0;
            if (curHit.GetComponent<CircleCollider2D>() == null)
            {
                return Height;
            }
            hitRadius = curHit.GetComponent<CircleCollider2D>().radius;
            float targetDis = (_curBall.Config.radius + hitRadius);
            distance = _pointNode.Poiner.localPosition.x - curHit.localPosition.x;
            Height = Mathf.Sqrt(Mathf.Pow(targetDis, 2) - Mathf.Pow(distance, 2));
            return Height;
        }

        /// <summary>
        /// Draws the same 500-unit ray as OnRefreshSights in the Scene view.
        /// </summary>
        private void DebugSights()
        {
            Debug.DrawRay(_pointNode.PointerCenter.position, -_pointNode.PointerCenter.up * 500, Color.red);
        }
 
        /// <summary>
        /// Same steps as DebugOnGameWin.
        /// </summary>
        public void DebugSetGameWin()//DEBUG使用
        {
            var maxValue = 0;
            GameBallBase maxValueBall = null;
            foreach (var ball in this._balls)
            {
                if (ball.Value > maxValue)
                {
                    maxValue = ball.Value;
                    maxValueBall = ball;
                }
            }
            if (this._curBall != null)
            {
                this.SaveBallToPool(this._curBall);
                this._curBall = null;
            }
            this._state = GameState.Win;
            this.User.Save();
            this._pointNode.StopMovePoint();
            this.OnEnterNextLevel(maxValueBall.Config,maxValueBall.Position);
 
        }
        /// <summary>
        /// Defaults used when PlayerPrefs holds no value and by ResetPhysicParams.
        /// </summary>
        private const float DEFAULT_GROUND_FRICTION = 1f;
        private const float DEFAULT_GROUND_BOUNCE = 0f;
        private const float DEFAULT_BALL_FRICTION = 0.2f;
        private const float DEFAULT_BALL_BOUNCE = 0.45f;
        private const float DEFAULT_GRAVITY_SCALE = 4;
 
        private const string K_PARAM_GROUND_FRICTION = "param_ground_friction";
        private const string K_PARAM_GROUND_BOUNCE = "param_ground_bounce";
        private const string K_PARAM_BALL_FRICTION = "param_ball_friction";
        private const string K_PARAM_BALL_BOUNCE = "param_ball_bounce";
        private const string K_PARAM_GRAVITY_SCALE = "param_gravity_scale";
 
        /// <summary>
        /// Physics values are static; each setter forwards to Instance, so assigning one needs a
        /// live controller, and it applies and saves through the matching private setter.
        /// </summary>
        private static float _groundFriction;
        public static float GroundFriction
        {
            get
            {
                return _groundFriction;
            }
            set
            {
                Instance.SetGroundFriction(value);
            }
        }
 
        private static float _groundBounce;
        public static float GroundBounce
        {
            get
            {
                return _groundBounce;
            }
            set
            {
                Instance.SetGroundBounce(value);
            }
        }
 
       
        private static float _ballFriction;
        public static float BallFriction
        {
            get
            {
                return _ballFriction;
            }
            set
            {
                Instance.SetBallFriction(value);
            }
        }
        private static float _ballBounce;
        public static float BallBounce
        {
            get
            {
                return _ballBounce;
            }
            set
            {
                Instance.SetBallBounce(value);
            }
        }
        private static float _gravityScale;
        public static float GravityScale
        {
            get
            {
                return _gravityScale;
            }
            set
            {
                Instance.SetGravityScale(value);
            }
        }
 
        /// <summary>
        /// Only fills the static fields with stored values or defaults; applying them happens in
        /// SetPhysicParams.
        /// </summary>
        public static void LoadPhysicParams()
        {
            _groundFriction = PlayerPrefs.GetFloat(K_PARAM_GROUND_FRICTION, DEFAULT_GROUND_FRICTION);
            _groundBounce = PlayerPrefs.GetFloat(K_PARAM_GROUND_BOUNCE, DEFAULT_GROUND_BOUNCE);
            _ballFriction = PlayerPrefs.GetFloat(K_PARAM_BALL_FRICTION, DEFAULT_BALL_FRICTION);
            _ballBounce = PlayerPrefs.GetFloat(K_PARAM_BALL_BOUNCE, DEFAULT_BALL_BOUNCE);
            _gravityScale = PlayerPrefs.GetFloat(K_PARAM_GRAVITY_SCALE, DEFAULT_GRAVITY_SCALE);
        }
 
        /// <summary>
        /// Writes all five values and flushes them with PlayerPrefs.Save.
        /// </summary>
        public static void SavePhysicParams()
        {
            PlayerPrefs.SetFloat(K_PARAM_GROUND_FRICTION, _groundFriction);
            PlayerPrefs.SetFloat(K_PARAM_GROUND_BOUNCE, _groundBounce);
            PlayerPrefs.SetFloat(K_PARAM_BALL_FRICTION, _ballFriction);
            PlayerPrefs.SetFloat(K_PARAM_BALL_BOUNCE, _ballBounce);
            PlayerPrefs.SetFloat(K_PARAM_GRAVITY_SCALE, _gravityScale);
            PlayerPrefs.Save();
        }
 
        /// <summary>
        /// Taken from the ball prefab and from the level's ground, not from individual ball
        /// instances.
        /// </summary>
        private PhysicsMaterial2D _wallPM;
        private PhysicsMaterial2D _ballPM;
        private Rigidbody2D _ballRigidbody;
 
        /// <summary>
        /// Collects the ball prefab's rigidbody and material and the ground's material, then loads
        /// the saved values and applies them without saving them back. Each setter skips the apply
        /// step when its target was not found.
        /// </summary>
        public void InitPhysicParams()
        {
            if (_ballPrefab != null)
            {
                _ballRigidbody = _ballPrefab.GetComponent<Rigidbody2D>();
                _ballPM = _ballRigidbody?.sharedMaterial;
            }
            if (_curGameLevel != null)
            {
                var rb2d = _curGameLevel.GroundNode.GetComponent<Rigidbody2D>();
                if (rb2d != null)
                {
                    _wallPM = rb2d.sharedMaterial;
                }
            }
 
            LoadPhysicParams();
            this.SetPhysicParams(false);
        }
 
        /// <summary>
        /// Applies the current static values with per-setter saving off, then saves once at the end
        /// when asked.
        /// </summary>
        public void SetPhysicParams(bool save = true)
        {
            this.SetGroundFriction(_groundFriction, false);
            this.SetGroundBounce(_groundBounce, false);
            this.SetBallFriction(_ballFriction, false);
            this.SetBallBounce(_ballBounce, false);
            this.SetGravityScale(_gravityScale, false);
            if (save)
            {
                SavePhysicParams();
            }
        }
 
        /// <summary>
        /// Applies the defaults and saves them, overwriting any stored values.
        /// </summary>
        public void ResetPhysicParams()
        {
            this.SetGroundFriction(DEFAULT_GROUND_FRICTION, false);
            this.SetGroundBounce(DEFAULT_GROUND_BOUNCE, false);
            this.SetBallFriction(DEFAULT_BALL_FRICTION, false);
            this.SetBallBounce(DEFAULT_BALL_BOUNCE, false);
            this.SetGravityScale(DEFAULT_GRAVITY_SCALE, false);
            SavePhysicParams();
        }
 
        /// <summary>
        /// The value is stored even when the material is missing, but it is saved only when it was
        /// applied; the four setters below follow the same pattern.
        /// </summary>
        private void SetGroundFriction(float value, bool save = true)
        {
            _groundFriction = value;
            if (this._wallPM != null)
            {
                this._wallPM.friction = _groundFriction;
                if (save)
                {
                    SavePhysicParams();
                }
            }
        }
        private void SetGroundBounce(float value, bool save = true)
        {
            _groundBounce = value;
            if (this._wallPM != null)
            {
                this._wallPM.bounciness = _groundBounce;
                if (save)
                {
                    SavePhysicParams();
                }
            }
        }
        private void SetBallFriction(float value, bool save = true)
        {
            _ballFriction = value;
            if (this._ballPM != null)
            {
                this._ballPM.friction = _ballFriction;
                if (save)
                {
                    SavePhysicParams();
                }
            }
        }
        private void SetBallBounce(float value, bool save = true)
        {
            _ballBounce = value;
            if (this._ballPM != null)
            {
                this._ballPM.bounciness = _ballBounce;
                if (save)
                {
                    SavePhysicParams();
                }
            }
        }
        private void SetGravityScale(float value, bool save = true)
        {
            _gravityScale = value;
            if (this._ballRigidbody != null)
            {
                this._ballRigidbody.gravityScale = _gravityScale;
                if (save)
                {
                    SavePhysicParams();
                }
            }
        }

        
        
        ///特效相关
        private FxMergeLightPool _mergeLightPool;
        private FxHammer _fxHammer;
        private FxBomb[] _bombPool;
        private FxBubble _fxBubble;
        /// <summary>
        /// The three bomb slots match the three balls GetRandomBalls(3) picks; each bomb is created
        /// on first use in ShowBomb.
        /// </summary>
        public void InitPools()
        {
            this._mergeLightPool = new FxMergeLightPool(this._window.FxNode, 4, 10);
            this._bombPool = new FxBomb[3];
        }

        /// <summary>
        /// One shared Spine bubble: it is moved, shown, played at double speed and hidden when the
        /// animation ends, so overlapping calls reuse the same object.
        /// </summary>
        public void ShowTXBubble(Vector3 pos)
        {
            _window.TxBubble.rectTransform.localPosition = pos;
            _window.TxBubble.gameObject.SetActive(true);
            var animName = "start_01";
            _window.TxBubble.timeScale = 2f;
            SpineAnimationUtil.PlayAnim(this._window.TxBubble, animName, () =>
            {
                this._window.TxBubble.gameObject.SetActive(false);
            },false,0);
        }

        //命中碰撞
        public void ShowFXHitSparks(Vector2 pos)
        {
            this._window.FxHitSparks.transform.position = new Vector3(pos.x, pos.y, 0);
            this._window.FxHitSparks.gameObject.SetActive(true);
            this._window.FxHitSparks.Play(true);
        }
        //合成光效的显示
        public void ShowMergeLight(GameBallBase ball)
        {
            var mergeLight = this._mergeLightPool.Get();
            if (mergeLight != null)
            {
                mergeLight.Position = ball.Position;
                mergeLight.InitWithData(ball.Config);
                mergeLight.Show();
            }
        }
        /// <summary>
        /// Creates the hammer effect on first use, then shows it at the given world position.
        /// </summary>
        public void ShowHammer(Vector3 pos)
        {
            if (this._fxHammer == null)
            {
                this._fxHammer = UI.AddSubUI<FxHammer>(ResMan.Clone(G.Address.FxHammer, this._window.FxNode));
            }
 
            this._fxHammer.Active = (true);
            this._fxHammer.Position = pos;
 
        }
        /// <summary>
        /// Without the spine the hammer hides at once and onHit is never called; with it, onHit is
        /// handed to the restart and the hammer hides when the second callback runs.
        /// </summary>
        public void HideHammer(bool isPlaySpine, Action onHit = null)
        {
            if (this._fxHammer != null)
            {
                if (!isPlaySpine)
                {
                    this._fxHammer.Active = false;
                    return;
                }
                this._fxHammer.RestartSpine(onHit, () => {
                    this._fxHammer.Active= false;
                });
            }
        }
        /// <summary>
        /// index must be 0, 1 or 2, the size of _bombPool.
        /// </summary>
        public void ShowBomb(int index, Vector3 from, Vector3 to ,Action onComplete)
        {
            if (this._bombPool[index] == null)
            {
                this._bombPool[index] = UI.AddSubUI<FxBomb>(ResMan.Clone(G.Address.FxBomb, _window.FxNode));
            }
            this._bombPool[index].JumpTo(from, to, onComplete);
        }

        public void ShowRedPacket()
        {
            _window.ShowRedbagFly();
        }

        public void ShowBubble(Vector3 pos)
        {
            if (this._fxBubble == null)
            {
                this._fxBubble  = UI.AddSubUI<FxBubble>(ResMan.Clone(G.Address.FxBubble, this._window.FxNode));
            }
            _fxBubble.Position = pos;
            _fxBubble.PlayAnimation();
        }
        /// <summary>
        /// Pending merges, handled last-in first-out by OnMergeNextBalls.
        /// </summary>
        Stack<BallMergeEvent> _mergeList = new Stack<BallMergeEvent>(10);
        /// <summary>
        /// True while merges are still queued; the merge being animated has already been popped and
        /// does not count.
        /// </summary>
        public bool IsBallMerge
        {
            get
            {
               return _mergeList.Count > 0;
            }
        }

        /// <summary>
        /// The other collider is resolved to a ball by its name, so walls and ground find nothing
        /// and are ignored. Equal values queue a merge. Sparks and a light haptic fire when the
        /// pair did not merge and the host was drop-protected, or whenever the other ball was. Both
        /// balls then lose drop protection, which lets UpdateAllBalls count them for warnings.
        /// </summary>
        public void OnBallsHit(GameBallBase host, Collision2D collision, bool firstContact = false)
        {
            var subBall = FindBall(collision.gameObject.name);
            if (subBall != null && collision.contacts.Length > 0)
            {
                var merge = false;
                if (host.Value == subBall.Value)
                {
                    AddMergeOrder(host, subBall, collision);
                    merge = true;
                }
                if ((!merge) && host.DropProtected || subBall.DropProtected)
                {
                    OnHitHaptic();
                    ShowFXHitSparks(collision.contacts[0].point);
                }

                host.DropProtected = false;
                subBall.DropProtected = false;
            }
        }

        private bool _isHapticing = false;
        /// <summary>
        /// Limits the light haptic to one per 0.3 s.
        /// </summary>
        private void OnHitHaptic()
        {
            if (!_isHapticing)
            {
                _isHapticing = true;
                Vibration.Haptic(HapticTypes.LightImpact, false);
                UI.Delay(0.3f, () =>
                {
                    _isHapticing = false;
                });
            }
        }
        /// <summary>
        /// Starts the merge coroutine by name only when none is running; a running one takes up the
        /// new event in its while loop.
        /// </summary>
        private void AddMergeOrder(GameBallBase main, GameBallBase sub, Collision2D collision)
        {
            this._mergeList.Push(new BallMergeEvent(main, sub, collision));
            if (_isOnMerging == false)
            {
                StartCoroutine("OnMergeNextBalls");
            }
        }

        private bool _isOnMerging = false;
        private int _comboNumber = 0;
        private int _mergedValue = 0;
        private const int MAX_BALL_VALUE = 2048;
        private BallMergeEvent _mergeEvent;
        /// <summary>
        /// Drains the stack one merge at a time, waiting for each upgrade before the next, so
        /// chained merges in one run form a combo; events whose CanMerge is false are dropped.
        /// Three chained merges play the merge sound at pitch 1.0, 1.1 and 1.2, then the combo
        /// voice and the number 3.
        /// </summary>
        private IEnumerator OnMergeNextBalls()
        {
            this._isOnMerging = true;
            this._comboNumber = 0;
            while (this._mergeList.Count > 0)
            {
                this._mergeEvent = this._mergeList.Pop();
                if (this._mergeEvent.CanMerge())
                {
                    _comboNumber += 1;
                    Vibration.Haptic(HapticTypes.MediumImpact, false);
                    PlayMergeSound();
                    yield return this.OnBallsMerging(this._mergeEvent);
                    OnCombo();
                }
            }
            if (_comboNumber > 1)
            {
                Sound.Play(Sound.SFX.ComboVoicePath(_comboNumber), 0);
                _window.ShowComboNumber(_comboNumber);
            }
            this._isOnMerging = false;
        }

        private void PlayMergeSound()
        {
            var pitch = 0.9f + (_comboNumber * 0.1f);
            Sound.Play(Sound.SFX.Merge, 0, pitch);
        }

        private BallConfig _targetConfig;
        private Vector3 _targetPos;
        /// <summary>
        /// The ball with the smaller y stays and upgrades; the other moves into it. Score comes
        /// from the config before the upgrade. The contact passed to Upgrade is the only contact,
        /// or the first whose collider has the staying ball's name, or a default ContactPoint2D
        /// when none matches. With no next config only the move happens and no win check runs.
        /// </summary>
        private IEnumerator OnBallsMerging(BallMergeEvent evt)
        {
            var host = evt.host;
            var other = evt.other;
            if (other.LocalPosition.y < host.LocalPosition.y)
            {
                host = evt.other;
                other = evt.host;
            }

            other.MergeToPos(host.LocalPosition);

            var nextConfig = _gameConfig.balls.GetNext(host.Config.id);
            if (nextConfig != null)
            {
                ContactPoint2D cp = new ContactPoint2D();
                if (evt.collision.contacts.Length == 1)
                {
                    cp = evt.collision.contacts[0];
                }
                else
                {
                    foreach (var item in evt.collision.contacts)
                    {
                        if (item.collider != null && item.collider.gameObject.name == host.Name)
                        {
                            cp = item;
                            break;
                        }
                    }
                }
                this.AddScore(host.Config.score);
                this._window.ShowScore(host.Config.score, host.Position);
                var waitTime = host.Upgrade(nextConfig, GenUid(), cp);
                ShowMergeLight(host);
                if (host.Value > _ballValueMax)
                {
                    _ballValueMax = host.Value;
                }
                yield return new WaitForSeconds(waitTime);
                CheckWinState(host);
            }
            else
            {
                yield return null;
            }
        } 
 
        private void OnCombo()
        {
            GSingleton<RedPacketMan>.Instance.OnComboBall();
        }
 
        /// <summary>
        /// _mergedValue is the highest merge result this level and is reset in StartLevel. Once it
        /// reaches the target the level is won with this ball: with a target of 512, merges up to
        /// 256 wait and a 512 result wins. A ball of 2048 or more is also removed and counted as a
        /// merge action. Later calls reach OnGameWin and are ignored there.
        /// </summary>
        private void CheckWinState(GameBallBase ball)
        {
            if (ball.Config.value > _mergedValue)
            {
                _mergedValue = ball.Config.value;
            }
            if (_mergedValue >= _levelConfig.targetValue)
            {
                _targetConfig = ball.Config;
                _targetPos = ball.Position;
                if (ball.Config.value >= MAX_BALL_VALUE)
                {
                    this.SaveBallToPool(ball);
                    this.User.AddActionNumber(ActionType.MergeBall, 1);
                }
                OnGameWin(_targetConfig, _targetPos);
            }
        }
 
        /// <summary>
        /// 释放技能
        /// </summary>
        public void ReleaseSkill(SkillType type)
        {
            if (_balls.Count <= 1)
            {
                UI.Toast("场内没有可消除的球球");
                return;
            }
            if (this._skillType != SkillType.None)
            {
                return;
            }
            if (_curBall == null)
            {
                return;
            }
            if (_isOnMerging)
            {
                return;
            }
            switch (type)
            {
                case SkillType.Hammer:
                    _Vendor.OnClickIconTraceEvent((int) IconClickTrackType.BeginHummer);
                    if (User.UserData.hammerNum <= 0)
                    {
                        if (User.IsOpenBusiness)
                        {
                            _Vendor.ShowRewardVideo("1",(bool isSuccess) =>
                            {
                                if (isSuccess)
                                {
                                    _popupReward = UI.OpenPopup<PopupRewardProps>(G.Address.PopupRewardProps, true);
                                    _popupReward.InitData(RewardType.Hammer,1f);
                                }
                            });
                        }
                    }
                    else
                    {
                        this.OnUseHammerSkill();
                    }
                    break;
                case SkillType.Bomb:
                    _Vendor.OnClickIconTraceEvent((int) IconClickTrackType.BeginBomb);
                    if (User.UserData.bombNum <= 0)
                    {
                        if (User.IsOpenBusiness)
                        {
                            _Vendor.ShowRewardVideo("1",(bool isSuccess) =>
                            {
                                if (isSuccess)
                                {
                                    _popupReward = UI.OpenPopup<PopupRewardProps>(G.Address.PopupRewardProps, true);
                                    _popupReward.InitData(RewardType.Bomb,1f);
                                }
                            });
                        }
                    }
                    else
                    {
                        this.OnUseBombSkill();
                        User.AddActionNumber(ActionType.UseItem, 1);
                    }
                    break;
                default:
                    break;
            }
        }
 
        /// <summary>
        /// None outside a skill; input, the advice prompt and ReleaseSkill check it.
        /// </summary>
        private SkillType _skillType;
        /// <summary>
        /// Only arms the hammer: opens the prompt popup, hides the menu and shows the hammer over
        /// the highest-value ball. The charge is spent in OnHammerMouseUp, and only on a hit.
        /// </summary>
        public void OnUseHammerSkill()
        {
            //打开提示
            Sound.Play(Sound.SFX.HammerBg, 0);
            UI.OpenPopup<PopupPrompt>(G.Address.PopupPrompt, true);
            this._window.HideMenu();
            this.ShowHammer(this.GetMaxBallBase().Position);
            this._skillType = SkillType.Hammer;
        }
 
        /// <summary>
        /// Raycasts with a zero direction at the mouse point through the UI camera, picking the
        /// collider under it. A ball hit moves the hammer there, spends a charge, and the ball is
        /// pooled when the hammer's spine calls back; a miss hides the hammer without a charge.
        /// Either way the skill ends and the menu returns.
        /// </summary>
        public void OnHammerMouseUp()
        {
            GameBallBase targetBallBase = null;
            int hitUid = 0;
            var ray = UI.UICamera.ScreenPointToRay(Input.mousePosition);
            var hit = Physics2D.Raycast(ray.origin, Vector2.zero, Mathf.Infinity);
            if (hit.collider != null && hit.collider.name.Contains("ball_"))
            {
                targetBallBase = this.FindBall(hit.collider.name);
                hitUid = targetBallBase.UID;
                this.ShowHammer(targetBallBase.Position);
                Sound.Play(Sound.SFX.Hammer, 0);
                User.SubHammmerNum(1);
                User.AddActionNumber(ActionType.UseItem, 1);
            }
            this.HideHammer(targetBallBase != null, () =>
            {
                // A ball merged away and fetched again meanwhile has a new uid and is left alone.
                if (targetBallBase != null && targetBallBase.UID == hitUid)
                {
                    this.SaveBallToPool(targetBallBase);
                }
            });
            this._window.ShowMenu();
            this._skillType = SkillType.None;
            this.ResetAdviceTime();
        }
 
        /// <summary>
        /// Throws a bomb from the window's bomb position at each of up to three random balls; each
        /// target is pooled when its bomb lands, and the first landing sets the skill back to None.
        /// One bomb charge is spent per use, however many targets were found.
        /// </summary>
        public void OnUseBombSkill()
        {
            this._skillType = SkillType.Bomb;
            var randomBalls = this.GetRandomBalls(3);
            for (int i = 0; i < randomBalls.Length; i++)
            {
                var ballBase = randomBalls[i];
                if (ballBase != null)
                {
                    GSingleton<SoundMan>.Instance.Play(Sound.SFX.Bomb, 0);
                    var uid = ballBase.UID;
                    this.ShowBomb(i, _window.BombPos, ballBase.Position, () =>
                    {
                        // A ball merged away and fetched again in flight has a new uid and is left alone.
                        if (ballBase.UID == uid)
                        {
                            this.SaveBallToPool(ballBase);
                        }
                        if (this._skillType == SkillType.Bomb)
                        {
                            this._skillType = SkillType.None;
                            this.ResetAdviceTime();
                        }
                    });
                }
            }
            User.SubBombNum(1);
        }
 
        /// <summary>
        /// Last reward popup opened by ReleaseSkill.
        /// </summary>
        private PopupRewardProps _popupReward;

        private PopupSignIn _popupSign;
    }
}
