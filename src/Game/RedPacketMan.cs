/*
 * Turns red-packet configs from the vendor into either queued popups or immediate claims, and
 * turns claim results into stored callbacks, money popups or toasts. Init registers the two vendor
 * handlers only when the user has business mode open. Combine, Lucky, Target and New configs wait
 * in _packetQueue until the ShowRedPacket coroutine lets OpenUI show them. The popup then calls a
 * Receive method, which stores the caller's action and requests the reward. Other kinds are
 * requested as configs and claimed on arrival, and all kinds share one callback field each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SYROTO;
using SYROTO.Runtime.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
    public class RedPacketMan : GSingleton<RedPacketMan>
    {
        private Vendor _vendor {
            get { return Vendor.Instance; }
        }

        private UserMan _user
        {
            get { return UserMan.Instance; }
        }

        //红包连击中和4个球
        private const int  ComboTotalNum = 5;//连击和蜜蜂
        private const int  SuperTotalNum = 9;//6大，7螃蟹, 8超级，9目标银 

        //连击和超级是否翻倍领取
        public bool _isComboReceive = false;
        /// <summary>
        /// Packets show in arrival order.
        /// </summary>
        private Queue<RedpacketData> _packetQueue = new Queue<RedpacketData>();

        /// <summary>
        /// Handle of the running drain loop. OnRedpacketConfig sets it and ShowRedPacket clears it
        /// once the queue is empty.
        /// </summary>
        private Coroutine _coroutine = null;
        private int comboNum = 0;//融合次数
        
        //所有红包回调
        private Action OnComboCallBack;//连击
        /// <summary>
        /// Set by OnSuperReceive and run for Lucky results.
        /// </summary>
        private Action OnSuperCallBack;//超级
        /// <summary>
        /// Set by OnLuckyReceive and run for Float results, whether the claim succeeds or fails.
        /// </summary>
        private Action OnLuckCallBack;//外部 福利红包
        /// <summary>
        /// Set by OnLuckyRedPacketEvent and run only when a Float claim succeeds.
        /// </summary>
        private Action OnBeeCallBack;//蜜蜂回调(幸运 浮标红包)
        private Action OnTargetCallBack;//目标红包
        /// <summary>
        /// Set by OnTimingEvent and run for CD results.
        /// </summary>
        private Action OnTimingCallBack;//定时红包时间
        private Action OnCrabCallBack;//螃蟹红包回调(蜜蜂红包替换)
        private Action OnNewCallBack;//新手红包(app内获取)

        private UIMan UI => UIMan.Instance;
        public void Init()
        {
            // Without business mode this class registers no vendor handlers, so nothing is ever
            // added to _packetQueue here.
            if (!_user.IsOpenBusiness)
            {
                return;
            }
            
            InitBusi();
        }
        
        //初始化
        void InitBusi()
        {
            //获取配置发奖回调  签到红包Type ,浮标红包type(浮标红包和签到红包都用这个Type),皇冠红包 type
            _vendor.SetGetRedpacketConfigHandle(OnRedpacketConfig);
            //红包奖励发放回调
            _vendor.SetGetRedPacketRewardHandle(OnRedPacketReward);
        } 
        
        //获取配置回调
        void OnRedpacketConfig(RedPacketConfig config)
        {
            RedpacketData data = new RedpacketData();
            data.Config = config;
            // Combine, Lucky, Target and New are queued for a popup. Float, CD, Crab and Click are
            // claimed at once, and their result arrives in OnRedPacketReward.
            RedPacketType type = _vendor.GetSourceType(config.realSource);
            // A type that matches none of these cases is neither queued nor claimed, but the drain
            // loop below still starts.
            switch (type)
            {
                case RedPacketType.Combine://连击红包  发放后出弹窗
                {
                    data._PacketType = RedPacketType.Combine;
                    _packetQueue.Enqueue(data);
                    break;
                }
                case RedPacketType.Lucky://1号球	大红包	皇冠红包（新增）	
                {
                    data._PacketType = RedPacketType.Lucky;
                    _packetQueue.Enqueue(data);
                    break;
                }
                case RedPacketType.Target://目标红包(NEW) 发放后出弹窗
                {
                    // Below the threshold, for example a count of 1, the Target config is dropped:
                    // it is neither queued nor claimed.
                    if (Vendor.TotalRedpacketCount >= 2)//返回的红包数量>=2时才发目标红包
                    {
                        data._PacketType = RedPacketType.Target;
                        _packetQueue.Enqueue(data);
                    }
                    break;
                }
                case RedPacketType.Float://浮标红包---发现蜜蜂 
                {
                    // Float, CD, Crab and Click are claimed with no popup. Their result comes back
                    // to the matching case of OnRedPacketReward.
                    _vendor.GetRedPacketReward(config.configId, true);//发放红包--发现浮标
                    break;
                }
                case RedPacketType.CD://定时红包
                {
                    _vendor.GetRedPacketReward(config.configId, true);//定时红包--发放红包
                    break;
                }
                case RedPacketType.Crab://螃蟹红包
                {
                    _vendor.GetRedPacketReward(config.configId, true);//疯狂螃蟹红包--发现螃蟹
                    break;
                }
                case RedPacketType.New:
                {
                    data._PacketType = RedPacketType.New;
                    _packetQueue.Enqueue(data);
                    break;
                }
                case RedPacketType.Click:
                {
                    _vendor.GetRedPacketReward(config.configId, true);//新手红包（点击发）
                    break;
                }
            }

            // The null check keeps a single drain loop. It starts even when nothing was queued,
            // and then ends a frame later.
            if (_coroutine == null)
            {
                // The loop runs on GameController's component. If Unity stops it early, for
                // example when that GameObject is deactivated, this method does not clear
                // _coroutine.
                _coroutine = GameController.Instance.StartCoroutine(ShowRedPacket());    
            }
        }
        
        //发放红包回调
        void OnRedPacketReward(RedPacketRewardData data)
        {
            // Results are routed by realSource through the same type mapping as configs, not by
            // which request started them.
            RedPacketType type = Vendor.Instance.GetSourceType(data.realSource);
            switch (type)
            {
                //螃蟹红包
                case RedPacketType.Crab:
                {
                    // Unlike most kinds, the crab callback runs only on success. A failed claim
                    // only shows the message.
                    if (data.Success)
                    {
                        OnCrabCallBack?.Invoke();
			            GameController.Instance.ShowRedPacket();  
                    }
                    else
                    {
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //幸运云
                case RedPacketType.Lucky:
                {
                    if (data.Success)
                    {
                        // Lucky results run the action stored by OnSuperReceive, on both outcomes.
                        OnSuperCallBack?.Invoke();
                        GameController.Instance.ShowRedPacket(); 
                    }
                    else
                    {
                        OnSuperCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //目标银弹
                case RedPacketType.Target:
                {
                    if (data.Success)
                    {
                        OnTargetCallBack?.Invoke();
                        GameController.Instance.ShowRedPacket();
                    }
                    else
                    {
                        OnTargetCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //融合狂欢
                case RedPacketType.Combine:
                {
                    if (data.Success)
                    {
                        // The flag comes from the last OnComboReceive (false) or
                        // OnComboDoubleReceive (true) call. True shows PopupMoney with the amount;
                        // false hands off to GameController.ShowRedPacket.
                        if (_isComboReceive)
                        {
                            OnComboCallBack?.Invoke();
                            UIMan.Instance.OpenPopup<PopupMoney>(G.Address.PopupMoney).InitData((float)data.amount);
                        }
                        else
                        {
                            OnComboCallBack?.Invoke();
                            GameController.Instance.ShowRedPacket();
                        }
                    }
                    else
                    {
                        OnComboCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //新手奖励
                case RedPacketType.New:
                {
                    if (data.Success)
                    {
                        OnNewCallBack?.Invoke();
                        GameController.Instance.ShowRedPacket();
                    }
                    else
                    {
                        OnNewCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //浮标红包
                case RedPacketType.Float://幸运红包 出弹窗自行处理
                {
                    if (data.Success)
                    {
                        // A successful Float claim runs both the lucky-receive and the bee
                        // actions, then shows the amount. It counts one GetTimingBonus action, the
                        // same action a CD success counts.
                        OnLuckCallBack?.Invoke();
                        OnBeeCallBack?.Invoke();
                        UIMan.Instance.OpenPopup<PopupMoney>(G.Address.PopupMoney).InitData((float)data.amount);
                        UserMan.Instance.AddActionNumber(ActionType.GetTimingBonus, 1);
                    }
                    else
                    {
                        OnLuckCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //定时红包
                case RedPacketType.CD:
                {
                    if (data.Success)
                    {
                        OnTimingCallBack?.Invoke();
                        UIMan.Instance.OpenPopup<PopupMoney>(G.Address.PopupMoney).InitData((float)data.amount);
                        _user.AddActionNumber(ActionType.GetTimingBonus,1);
                    }
                    else
                    {
                        OnTimingCallBack?.Invoke();
                        UI.Toast(data.msg);
                    }
                    break;
                }
                //新手红包
                case RedPacketType.Click:
                {
                    // Click has no stored callback, so only the popup or the toast follows.
                    if (data.Success)
                    {
                        GameController.Instance.ShowRedPacket(); 
                    }
                    else
                    {
                        UI.Toast(data.msg);
                    }
                    break;
                }

            }
        }
        
        //融合红包事件
        public void OnComboBall()
        {
            _vendor.ReportSynthetic();
        }
        
        //连击领取正常回调
        public void OnComboReceive(RedpacketData data,Action callBack)
        {
            // The callback is stored before the network check so that the offline branch can run
            // it at once.
            OnComboCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                _vendor.GetRedPacketReward(data.Config.configId, false);
                _isComboReceive = false;
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnComboCallBack?.Invoke();
            }
        }
        
        //连击领取 翻倍回调
        public void OnComboDoubleReceive(RedpacketData data,Action callBack)
        {
            OnComboCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                // Passes true and sets the flag, so a successful result opens PopupMoney with the
                // amount.
                _vendor.GetRedPacketReward(data.Config.configId, true);
                _isComboReceive = true;
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnComboCallBack?.Invoke();
            }
        }
        
        //超级领取回调
        public void OnSuperReceive(RedpacketData data,Action callBack)
        {
            OnSuperCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                _vendor.GetRedPacketReward(data.Config.configId, true);
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnSuperCallBack?.Invoke();
            }
        }
        
        //幸运红包触发  层外部显示位置和时间控制
        public void OnLuckyRedPacketEvent(Action callBack)
        {
            // Only stores the bee action and opens the popup. The action runs later, when a Float
            // claim succeeds.
            OnBeeCallBack = callBack;
            UIMan.Instance.OpenPopup<PopupLuckyMoney>(G.Address.PopupLuckyMoney);
        }
        
        //幸运云领取(Type)
        public void OnLuckyReceive(Action callBack)
        {
            OnLuckCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                // Requests a Float config, not a reward. OnRedpacketConfig claims it on arrival,
                // so the result reaches the Float case of OnRedPacketReward and this stored
                // action.
                _vendor.GetRedPacketConfig(RedPacketType.Float);
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnLuckCallBack?.Invoke();
            }
        }
        
        /// <summary>
        /// Reports the finished target, then asks for a Target config. OnRedpacketConfig queues
        /// that config only when Vendor.TotalRedpacketCount is at least 2.
        /// </summary>
        public void OnTargetEvent(int ballId)
        {
            _vendor.OnTargetFinishEvent(ballId);//通知接入方游戏状态
            _vendor.GetRedPacketConfig(RedPacketType.Target);//获取配置
        }
        
        //目标红包(银弹)领取(configId)
        public void OnTargetReceive(RedpacketData data,Action callBack)
        {
            OnTargetCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                _vendor.GetRedPacketReward(data.Config.configId, true);
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnTargetCallBack?.Invoke();
            }
        }
        
       //目标红包记录
        public void OnTargetRecord(Action callBack)
        {
            // Only replaces the Target action, so the next Target result runs this one instead of
            // the one passed to OnTargetReceive.
            OnTargetCallBack = callBack;
        }
        
        //定时奖励红包
        public void OnTimingEvent(Action callBack)
        {
            // CD configs are claimed on arrival, and the result reaches the stored action through
            // the CD case of OnRedPacketReward.
            _vendor.GetRedPacketConfig(RedPacketType.CD);//定时红包调用
            OnTimingCallBack = callBack;
        }

        //螃蟹红包领取回调
        public void OnBridReceive(Action callBack)
        {
            OnCrabCallBack = callBack;
            // Crab configs are claimed on arrival, and this action runs only if that claim
            // succeeds.
            _vendor.GetRedPacketConfig(RedPacketType.Crab);
        }

        //新手红包
        public void OnNewReceive(RedpacketData data,Action callBack)
        {
            OnNewCallBack = callBack;
            if (_vendor.NetworkEnabled)
            {
                _vendor.GetRedPacketReward(data.Config.configId, true);
            }
            else
            {
                UI.Toast("当前网络异常，领取奖励失败");
                OnNewCallBack?.Invoke();
            }
        }
        
        //读取红包所有信息 
        public IEnumerator ShowRedPacket()
        {
            // Checks every 0.3 s. OpenUI may return without dequeuing, so a packet waits until a
            // popup can be shown. StartCoroutine runs to the first yield, so yield before the loop
            // can clear _coroutine; else the caller's assignment would keep it set for good.
            yield return null;
            while (_packetQueue.Count > 0)
            {
                OpenUI();
                yield return new WaitForSeconds(0.3f);    
            }
            
            // Once this is null, the next config that arrives starts a fresh loop.
            _coroutine = null;
            yield return null;
        }

        /// <summary>
        /// Shows at most one queued packet per call, and only when no popup is open, the game is
        /// playing and no ball merge is in progress. Otherwise the packet stays at the head of the
        /// queue for the next 0.3 s check.
        /// </summary>
        void OpenUI()
        {
            if (PopupBase.IsShowPopup)
            {
                return;
            }

            if (!GameController.Instance.IsPlayingState)
            {
                return;
            }
            //如果融合小球
            if (GameController.Instance.IsBallMerge)
            {
                return;
            }
            
            // The drain loop calls this only while Count > 0, so the queue has an item here.
            RedpacketData data = _packetQueue.Dequeue();
            // Only Combine, Lucky, Target and New are ever queued, so these four cases cover
            // everything that OnRedpacketConfig enqueues.
            switch (data._PacketType)
            {
                //连击
                case RedPacketType.Combine:
                {
                    //开启UI
                    UIMan.Instance.OpenPopup<PopupComboMoney>(G.Address.PopupComboMoney).InitData(data);
                    break;
                }
                //目标银弹
                case RedPacketType.Target:
                {
                    //开启UI
                    var view = UIMan.Instance.OpenPopup<PopupTargetMoney>(G.Address.PopupTargetMoney);
                    view.Data = data;
                    break;
                }
                //幸运云
                case RedPacketType.Lucky:
                {
                    // Lucky is the only queued kind that plays a sound before its popup opens.
                    Game.SoundMan.Instance.Play(SoundMan.Instance.SFX.SuperRedPacket);
                    //开启UI
                    var view = UIMan.Instance.OpenPopup<PopupSuperMoney>(G.Address.PopupSuperMoney);
                    view.Data = data;
                    break;
                }
                //新手红包
                case RedPacketType.New:
                {
                    //开启UI
                    UIMan.Instance.OpenPopup<PopupNewMoney>(G.Address.PopupNewMoney).InitData(data);
                    break;
                }
            }
        }
    }

    //红包推送数据
    public class RedpacketData
    {
        //推送红包类型(Type区分)
        public RedPacketType _PacketType ;
        //下发红包信息
        public RedPacketConfig Config;

        /// <summary>
        /// Config stays null here. The Receive methods read data.Config.configId, so Config must be
        /// set before a packet reaches them.
        /// </summary>
        public RedpacketData(RedPacketType type)
        {
            _PacketType = type;
        }
        public RedpacketData()
        {
        }
    }
}
