/*
 * Runs the main game screen. OnCreateOver binds the named UI nodes. Init hides one-off effects,
 * wires the buttons and shows or hides the money features according to User.IsOpenBusiness and
 * Vendor flags. It also creates the sub-views, subscribes to money updates and starts the prompt
 * coroutines. The game side calls in to load levels, play combo and score effects, update the
 * target ball, and run the level transition in OnUIWinningOut on a fixed timeline. Two coroutines
 * keep the withdraw prompt and the timed target-fruit prompt refreshed from Vendor data.
 */
using System.Collections;
using DG.Tweening;
using SYROTO.Event;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game
{
    public class WindowGameMain : WindowBase
    {
        protected RectTransform root;
        protected RectTransform levelNode;
        protected RectTransform ballNode;
        protected SkeletonGraphic txBubble;
        protected RectTransform pointer;
        protected TextMeshProUGUI tmpCombo;
        protected RectTransform pointerNode;
        protected RectTransform groundNode;
        protected UITextMeshPro tmpScore;
        protected RectTransform top;
        protected RectTransform bottom;
        protected Image targetBall;
        protected Image targetNumber;
        protected Button btnSettings;
        protected ParticleSystem fxHitSparks;
        protected RectTransform targetBubbleNode;
        protected Image circlemask;
        protected RectTransform fxComboBingo;
        protected RectTransform fxComboNumber;
        protected RectTransform left;
        protected RectTransform right;
        protected RectTransform fxBird;
        protected RectTransform beeitem1;
        protected RectTransform beeitem2;
        protected RectTransform beeitem3;
        protected RectTransform fxScore;
        protected UIButton btnTask;
        protected UIButton btnWithdrawal;
        protected RectTransform fx;
        protected SkeletonGraphic sky;
        protected UIButton btnFinalreward;
        protected RectTransform bomb;
        protected RectTransform hammer;
        protected RectTransform subtitle;
        protected RectTransform itemTimingMoney;
        protected UITextMeshPro txtMoney;
        protected SkeletonGraphic spineRedbagfly;
        protected GameObject moneyPrompt;
        protected TextMeshProUGUI txtMoneyprompt;
        protected GameObject targetprompt;
        protected TextMeshProUGUI txtTargetprompt;
        protected UIButton itemSignIn;
        protected UIButton itemLuckyDraw;
        protected UIButton itemGetMoney;
        protected GameObject withdrawal;
        /// <summary>
        /// World position of target_bubble_node, captured once in Init; later moves of that node do
        /// not update it.
        /// </summary>
        public Vector3 TrageBubbleNodePos;

        private GameLevelBase _gameLevel;
        public GameLevelBase GameLevel;
        private FxComboBingo _comboBingo;
        private FxComboNumber _comboNumber;
        private FxBird _fxBird;
        private FxScore _fxScore;
        private UISkillButton _hammerSkill;
        private UISkillButton _bombSkill;
        
        //金钱提示
        private GameGetMoney _gameGetMoney;
        private bool _hasWithdraw = false;  //有提现信息
        private bool _hasNewTask = false;  //有新任务
        private bool _hasLuckyDraw = false; //有新抽奖机会
        
        //目标水果的提示
        private GUIInfoData _infoData;
        /// <summary>
        /// True only during the show window of each target-prompt cycle; while it is false, the
        /// heartbeat leaves the target prompt alone.
        /// </summary>
        private bool _startTargetPrompt = false;
        
        /// <summary>
        /// Must run before Init, which dereferences every node found here.
        /// </summary>
        protected override void OnCreateOver()
        {
            base.OnCreateOver();
            root = FindUI<RectTransform>("root");
            levelNode = FindUI<RectTransform>("level_node");
            ballNode = FindUI<RectTransform>("ball_node");
            txBubble = FindUI<SkeletonGraphic>("tx_bubble");
            pointer = FindUI<RectTransform>("pointer");
            tmpCombo = FindUI<TextMeshProUGUI>("tmp_combo");
            pointerNode = FindUI<RectTransform>("pointer_node");
            groundNode = FindUI<RectTransform>("ground_node");
            tmpScore = FindUI<UITextMeshPro>("tmp_score");
            top = FindUI<RectTransform>("top");
            bottom = FindUI<RectTransform>("bottom");
            targetBall = FindUI<Image>("target_ball");
            targetNumber = FindUI<Image>("target_number");
            btnSettings = FindUI<Button>("btn_settings");
            fxHitSparks = FindUI<ParticleSystem>("fx_hit_sparks");
            targetBubbleNode = FindUI<RectTransform>("target_bubble_node");
            circlemask = FindUI<Image>("circlemask");
            fxComboBingo = FindUI<RectTransform>("fx_combo_bingo");
            fxComboNumber = FindUI<RectTransform>("fx_combo_number");
            left = FindUI<RectTransform>("left");
            right = FindUI<RectTransform>("right");
            fxBird = FindUI<RectTransform>("fx_bird");
            beeitem1 = FindUI<RectTransform>("beeItem1");
            beeitem2 = FindUI<RectTransform>("beeItem2");
            beeitem3 = FindUI<RectTransform>("beeItem3");
            fxScore = FindUI<RectTransform>("fx_score");
            btnTask = FindUI<UIButton>("btn_task");
            btnWithdrawal = FindUI<UIButton>("btn_withdrawal");
            fx = FindUI<RectTransform>("fx");
            sky = FindUI<SkeletonGraphic>("sky");
            btnFinalreward = FindUI<UIButton>("btn_finalreward");
            bomb = FindUI<RectTransform>("bomb");
            hammer = FindUI<RectTransform>("hammer");
            subtitle = FindUI<RectTransform>("subtitle");
            itemTimingMoney = FindUI<RectTransform>("item_timing_money");
            txtMoney = FindUI<UITextMeshPro>("txt_money");
            spineRedbagfly = FindUI<SkeletonGraphic>("spine_redbagfly");
            moneyPrompt = FindObj<GameObject>("money_prompt");
            txtMoneyprompt = FindUI<TextMeshProUGUI>("txt_moneyprompt");
            targetprompt = FindObj<GameObject>("targetprompt");
            txtTargetprompt = FindUI<TextMeshProUGUI>("txt_targetprompt");
            itemSignIn = FindUI<UIButton>("item_sign_in");
            itemLuckyDraw = FindUI<UIButton>("item_lucky_draw");
            itemGetMoney = FindUI<UIButton>("item_get_money");
            withdrawal = FindObj<GameObject>("withdrawal");
        }

        public RectTransform LevelNode
        {
            get { return levelNode; }
        }

        public RectTransform BallNode
        {
            get { return ballNode; }
        }

        public SkeletonGraphic TxBubble
        {
            get { return txBubble; }
        }

        public RectTransform Pointer
        {
            get { return pointer; }
        }
        
        public RectTransform GroundNode
        {
            get { return groundNode; }
        }
        
        public RectTransform PointerNode
        {
            get { return pointerNode; }
        }
        
        public RectTransform FxNode
        {
            get { return fx; }
        }
        
        public ParticleSystem FxHitSparks
        {
            get { return fxHitSparks; }
        }
        
        public Image CircleMask
        {
            get { return circlemask; }
        }
        
        public Vector3 BombPos
        {
            get { return bomb.position; }
        }
        
        public override void Init()
        {
            base.Init();
            // Elements shown only on demand start hidden; the two prompts are later driven by the
            // heartbeat and target-prompt coroutines.
            txBubble.gameObject.SetActive(false);
            tmpCombo.gameObject.SetActive(false);
            spineRedbagfly.gameObject.SetActive(false);
            moneyPrompt.SetActive(false);
            targetprompt.SetActive(false);
            
            btnSettings.onClick.AddListener(OnClickSettings);
            btnTask.onClick.AddListener(OnClickTask);
            btnWithdrawal.onClick.AddListener(OnClickWithdrawal);
            btnFinalreward.onClick.AddListener(OnClickFinalReward);
            itemSignIn.onClick.AddListener(OnClickSignin);
            itemLuckyDraw.onClick.AddListener(OnClickLuckyDraw);

            // _fxBird and _gameGetMoney are created only on this branch and otherwise stay null,
            // which is why the bird is null-checked before each use.
            if (User.IsOpenBusiness)
            {
                _fxBird = UI.AddSubUI<FxBird>(fxBird);
                
                _gameGetMoney = UI.AddSubUI<GameGetMoney>(itemGetMoney);
                _gameGetMoney.OnGetMoney = OnClickGetMoney;
                
                btnTask.gameObject.SetActive(Vendor.IsShowTask());
                itemSignIn.gameObject.SetActive(Vendor.IsShowSign());
                itemLuckyDraw.gameObject.SetActive(Vendor.IsShowDraw());
                itemGetMoney.gameObject.SetActive(Vendor.IsShowClick());
                // All three floating bees follow the same single Vendor flag.
                beeitem1.gameObject.SetActive(Vendor.IsFloatRedPack());
                beeitem2.gameObject.SetActive(Vendor.IsFloatRedPack());
                beeitem3.gameObject.SetActive(Vendor.IsFloatRedPack());
            }
            
            else
            {
                beeitem1.gameObject.SetActive(false);
                beeitem2.gameObject.SetActive(false);
                beeitem3.gameObject.SetActive(false);
                btnTask.gameObject.SetActive(false);
                itemSignIn.gameObject.SetActive(false);
                itemGetMoney.gameObject.SetActive(false);
                itemTimingMoney.gameObject.SetActive(false);
                fxBird.gameObject.SetActive(false);
                itemLuckyDraw.gameObject.SetActive(false);
                withdrawal.SetActive(false);
            }
            // The combo, bee, timing-money, score, subtitle and skill sub-views are created in
            // both cases; when business is closed, the bees and timing money are only hidden.
            _comboBingo = UI.AddSubUI<FxComboBingo>(fxComboBingo);
            _comboNumber = UI.AddSubUI<FxComboNumber>(fxComboNumber);

            TrageBubbleNodePos = targetBubbleNode.position;
            UI.AddSubUI<FxBee>(beeitem1);
            UI.AddSubUI<FxBee>(beeitem2);
            UI.AddSubUI<FxBee>(beeitem3);
            UI.AddSubUI<GameTimingMoney>(itemTimingMoney);
            _fxScore = UI.AddSubUI<FxScore>(fxScore);
            UI.AddSubUI<GameSubtitle>(subtitle);

            _hammerSkill = UI.AddSubUI<UISkillButton>(hammer);
            _bombSkill = UI.AddSubUI<UISkillButton>(bomb);
            // Both buttons share one handler; the SkillType argument tells hammer from bomb.
            _hammerSkill.UseSkillEvent = OnClickSkill;
            _bombSkill.UseSkillEvent = OnClickSkill;
            sky.gameObject.SetActive(false);
            // Draws the current money once, before the event subscription below takes over.
            UserMoneyEvent();
            HideTargetBall();
            // Released when the window is destroyed.
            AddEvent(G.InGame.USERMONEYEVENT, UserMoneyEvent);
            // Starts only if Vendor.IsBusinessOpen holds, a flag separate from the
            // User.IsOpenBusiness check above.
            StartHeartBeat();
        }
        
        private void OnClickSettings()
        {
            UI.OpenPopup<PopupSetting>(G.Address.PopupSetting, true);
        }
        
        private void OnClickTask()
        {
            UI.OpenPopup<PopupTask>(G.Address.PopupTask, true);
        }
        
        private void OnClickWithdrawal()
        {
            UI.OpenPopup<PopupWithdrawal>(G.Address.PopupWithdrawal, true);
        }
        
        private void OnClickFinalReward()
        {
            UI.OpenPopup<PopupFinalreward>(G.Address.PopupFinalReward, true);
        }

        private void OnClickSkill(SkillType type)
        {
            GameController.Instance.ReleaseSkill(type);
        }

        private void OnClickSignin()
        {
            UI.OpenPopup<PopupSignIn>(G.Address.PopupSignIn, true);
        }
        
        private void OnClickLuckyDraw()
        {
            UI.OpenPopupLuckyDraw();
        }
        
        private void OnClickGetMoney(float percent)
        {
            // A red packet config is requested only at 100 percent or more; less is
            // ignored.
            if (percent >= 100f)
            {
                Vendor.GetRedPacketConfig(RedPacketType.Click);
            }
        }

        public GameLevelBase LoadGameLevel(int id)
        {
            // For example, id 3 loads the prefab at game_main/game_level_3 under levelNode. Each
            // call points _gameLevel at the new level without touching the previous instance, and
            // the transition code works on the latest one.
            var goLevel = ResMan.Clone(string.Format("game_main/game_level_{0}", id), levelNode);
            _gameLevel = UI.AddSubUI<GameLevelBase>(goLevel.transform);
            _gameLevel.InitWithData(id);
            return _gameLevel;
        }

        public void ShowComboNumber(int number)
        {
            // The raw combo count is clamped into each enum's range before the cast. A count past
            // the last member plays the last animation and one below the first plays the first;
            // within range, the count itself is the enum value.
            _comboBingo.PlayAnimation((BingoType)Mathf.Clamp(number, (int)BingoType.Bingo, (int)BingoType.SupperBingo));
            _comboNumber.PlayAnimation((ComboNumberType)Mathf.Clamp(number, (int)ComboNumberType.Two, (int)ComboNumberType.Eight));
        }

        public void SetScoreNumber(int lastNumber, int number)
        {
            tmpScore.RollNum(lastNumber, number, 0.3f);
        }

        public void OnUIWinningOut(System.Action onMoveOut, System.Action onComplete, bool winning = true)
        {
            // Remembered so the pointer can get back its earlier visibility when the transition
            // ends.
            var pointerActive = Pointer.gameObject.activeSelf;
            Pointer.gameObject.SetActive(false);
            // Resetting to zero first makes the slide start from the rest position, even if an
            // earlier tween left these panels offset.
            top.anchoredPosition = Vector2.zero;
            bottom.anchoredPosition = Vector2.zero;
            
            if (_fxBird != null)
            {
                _fxBird.Hide(false);
            }
            
            float time = 0.5f;
            float delay = time;

            float slideDistance = 1200;
            // Top and bottom slide 1200 units out over 0.5 s, while HideMenu moves the side menus
            // and skill buttons away over 1 s.
            top.DOAnchorPosY(slideDistance, time);
            bottom.DOAnchorPosY(-slideDistance, time);
            HideMenu();
            
            // The ground's starting y is captured before it slides, so it can return to exactly
            // that height.
            Vector2 pos = _gameLevel.GroundNode.anchoredPosition;
            // Target y is -(FitScreenSize.y / 2 + 1200), reached over the same 0.5 s.
            _gameLevel.GroundNode.DOAnchorPosY(-0.5f * UI.FitScreenSize.y - slideDistance , time);

            // On a win, onComplete fires at 0.5 + 1 = 1.5 s; the top starts back at 1.8 s and
            // reaches 0 at 2.3 s, when the bird and pointer return. On a loss the interval is 0.4,
            // giving 0.9, 1.2 and 1.7 s.
            float interval = winning ? 1 : 0.4f;
            Delay(delay, () =>
            {
                // The sky Spine animation plays only on a win and hides itself when it finishes.
                if (winning)
                {
                    sky.gameObject.SetActive(true);
                    SpineAnimationUtil.PlayAnim(sky, "start_01", () =>
                    {
                        sky.gameObject.SetActive(false);
                    });
                }
                
                // onMoveOut runs once top, bottom and ground have finished sliding out, before
                // bottom and ground slide back over 0.3 s.
                onMoveOut();
                bottom.DOAnchorPosY(0, 0.3f);
                _gameLevel.GroundNode.DOAnchorPosY(pos.y, 0.3f);

                // Scheduled at 0.5 s, so it falls due at the same moment as the outer Delay below;
                // this code does not order the two.
                Delay(interval, onComplete);
            });

            Delay(delay + interval, () =>
            {
                top.DOAnchorPosY(0, time).SetDelay(0.3f);
                ShowMenu();

                // Reassigns the captured local to 0.8 s, the top's 0.3 s start delay plus its 0.5
                // s tween, so the bird and pointer return just as the top settles.
                delay = time + 0.3f;
                Delay(delay, () =>
                {
                    if (_fxBird != null)
                    {
                        _fxBird.Show();
                    }
                    Pointer.gameObject.SetActive(pointerActive);
                });
            });
        }

        public void UpdateTargetInfo(Sprite ballSp, Sprite numSp)
        {
            // The ball is shown on the first update; Init calls HideTargetBall, so it stays hidden
            // until then.
            if (!targetBall.gameObject.activeSelf)
            {
                targetBall.gameObject.SetActive(true);
            }
            targetBall.sprite = ballSp;
            targetNumber.sprite = numSp;
            targetNumber.SetNativeSize();
            Vector2 numSize = targetNumber.rectTransform.sizeDelta;
            // Scales the number sprite to 50 units high while keeping its aspect; for example, a
            // native 40x80 sprite becomes 25x50.
            float scale = 50 / numSize.y;
            numSize *= scale;
            targetNumber.rectTransform.sizeDelta = numSize;
        }

        public void HideTargetBall()
        {
            if (targetBall.gameObject.activeSelf)
            {
                targetBall.gameObject.SetActive(false);
            }
        }

        public void ShowBird()
        {
            if (_fxBird != null)
            {
                _fxBird.Hide(true);
            }
        }

        public void ShowScore(int score, Vector3 pos)
        {
            _fxScore.ShowScore(score, pos);
        }

        public void HideMenu()
        {
            float t = 1.0f;
            float skillOffsetY = 114;
            // These are absolute positions, not offsets: hidden, the side panels sit at ±300 and
            // the skill buttons at y -114; ShowMenu puts them at 0 and +114.
            left.DOAnchorPosX(-300, t);
            right.DOAnchorPosX(300, t);
            bomb.DOAnchorPosY(-skillOffsetY, t);
            hammer.DOAnchorPosY(-skillOffsetY, t);
        }
        
        public void ShowMenu()
        {
            float t = 1.0f;
            float skillOffsetY = 114;
            left.DOAnchorPosX(0, t);
            right.DOAnchorPosX(0, t);
            bomb.DOAnchorPosY(skillOffsetY, t);
            hammer.DOAnchorPosY(skillOffsetY, t);
        }
        
        //红包飞行动画
        public void ShowRedbagFly()
        {
            // Activated just for the animation and deactivated again in its completion callback.
            spineRedbagfly.gameObject.SetActive(true);
            SpineAnimationUtil.PlayAnim(spineRedbagfly, "start", () =>
            {
                spineRedbagfly.gameObject.SetActive(false);
            });
        }
        
        //更新玩家金额
        private void UserMoneyEvent(object obj = null)
        {
            // obj is ignored; the text goes from User.LastMoney to User.UserMoney over one second,
            // formatted with {0}元, and Init calls this with no argument.
            txtMoney.RollNum(User.LastMoney,User.UserMoney,1,"{0}元");
        }

        /// <summary>
        /// 广告金额提示3条信息
        /// </summary>
        private void StartHeartBeat()
        {
            if (!Vendor.IsBusinessOpen)return;
            _hasWithdraw = false;    
            _hasNewTask = false;    
            _hasLuckyDraw = false;

            // One-second heartbeat; the target prompt runs its own separate cycle, started on the
            // next line.
            StartCoroutine(UpdateHeartBeat(1f));
            ShowTargetPrompt();
        }
        
        /// <summary>
        /// Loops for as long as the coroutine runs. Each tick rewrites the withdraw prompt, and
        /// refreshes the target prompt text only while its show window is open.
        /// </summary>
        private IEnumerator UpdateHeartBeat(float hearBeatInterval)
        {
            while (true)
            {
                yield return new WaitForSeconds(hearBeatInterval);

                ShowWithdrawPrompt(Vendor.GetGuideTextData());
                
                if (!_startTargetPrompt)continue;
                UpdateTargetPrompt();
            }
        }

        /// <summary>
        /// 目标水果提示
        /// </summary>
        private void ShowTargetPrompt()
        {
            // One cycle hides the prompt, waits intervalTime, shows it for showTime, then calls
            // back here, which starts a fresh coroutine for the next cycle.
            targetprompt.gameObject.SetActive(false);
            _infoData = Vendor.GetFruitTextData();
            _startTargetPrompt = false;
            StartCoroutine(TargetPrompt(_infoData.intervalTime));
        }
        
        private IEnumerator TargetPrompt(float intervalTime)
        {
            yield return new WaitForSeconds(intervalTime);

            // Opening the window also lets the heartbeat refresh this text every second until the
            // cycle restarts.
            _startTargetPrompt = true;
            targetprompt.gameObject.SetActive(true);  
            UpdateTargetPrompt();
            
            // showTime is read from _infoData as the heartbeat has refreshed it during the show
            // window, which need not be the data that set the wait above.
            yield return new WaitForSeconds(_infoData.showTime);
            ShowTargetPrompt();
        }

        private void UpdateTargetPrompt()
        {
            _infoData = Vendor.GetFruitTextData();
            if (_infoData == null) return;
            if (!User.IsOpenBusiness) return;
            
            targetprompt.gameObject.SetActive(true);

            // Phases 1 to 3 each set their own rich-text message; any other phase hides the
            // prompt.
            switch (_infoData.phase)
            {
                //阶段1
                case 1:
                    txtTargetprompt.text = "领取<color=#DB8C4D>"+_infoData.firstValue + "</color>个红包\r\n即可提现<color=#FB7E3D>" + _infoData.secondValue + "</color>元";
                    break;
                //阶段2
                case 2:
                    txtTargetprompt.text = "当日已进入防沉迷，明日再来奖励翻倍";
                    break;
                //阶段3
                case 3:
                    txtTargetprompt.text ="再合成<color=#DB8C4D>" + _infoData.firstValue + "</color>个西瓜即可进行<color=#FB7E3D>" + _infoData.secondValue +"</color>";
                    break;
                default:
                    targetprompt.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 金额额外广告
        /// </summary>
        private void ShowWithdrawPrompt(GUIInfoData info)
        {
            int phase = info.phase;
            // When business is closed the phase is forced to -1, which falls to default and hides
            // the prompt.
            if (!User.IsOpenBusiness)
            {
                phase = -1;
            }

            // The prompt is shown first and hidden again in default, so an unknown phase always
            // ends hidden.
            moneyPrompt.gameObject.SetActive(true);
            switch (phase)
            {
                //阶段1
                case 1:
                    txtMoneyprompt.text = "<size=33>再赚<color=#DB8C4D>" + info.firstValue + "</color>元</size>\n可提现<color=#FB7E3D>" +  info.secondValue + "</color>元";
                    break;
                //阶段2
                case 2:
                    txtMoneyprompt.text = "<size=33>今日再领<color=#DB8C4D>" + info.firstValue +"</color>红包</size>\n即可<color=#FB7E3D>提现</color>";
                    break;
                //阶段3
                case 3:
                    // secondValue must parse as an int, or int.Parse throws FormatException; the
                    // level shown is one higher, so "2" displays 3.
                    txtMoneyprompt.text = string.Format("<size=33>再领<color=#DB8C4D>{0}</color>个红包</size>\n即可升级<color=#FB7E3D>{1}</color>级", info.firstValue, int.Parse(info.secondValue) + 1);
                    break;
                //阶段4
                case 4:
                    txtMoneyprompt.text = "当日已进入防沉迷，明日再来奖励翻倍";
                    break;
                default:
                    moneyPrompt.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
