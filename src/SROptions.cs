using SRDebugger.Internal;
using SRF.Service;
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Scripting;

#pragma warning disable 0067

#if PROFILER_PRESENT
	using UnityEngine.Profiling;
#endif

[Preserve]
public class SROptions : INotifyPropertyChanged
	{
        public const string K_CAT_DEBUG = "游戏调试";
        public const string K_CAT_PARAMS = "参数设置";

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
        public sealed class DisplayNameAttribute : global::System.ComponentModel.DisplayNameAttribute
        {
            public DisplayNameAttribute(string displayName) : base(displayName) { }
        }

        [AttributeUsage(AttributeTargets.Property)]
        public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
        {
            public IncrementAttribute(double increment) : base(increment) { }
        }

        [AttributeUsage(AttributeTargets.Property)]
        public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
        {
            public NumberRangeAttribute(double min, double max) : base(min, max) { }
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
        public sealed class SortAttribute : SRDebugger.SortAttribute
        {
            public SortAttribute(int priority) : base(priority) { }
        }

        [Category(K_CAT_DEBUG), DisplayNameAttribute("立即胜利")]
        public void DebugGameWin()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.GameController.Instance.DebugSetGameWin();
        }
        [Category(K_CAT_DEBUG), DisplayNameAttribute("立即失败")]
        public void DebugGameLose()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.GameController.Instance.OnGameLose();
        }

        [Category(K_CAT_PARAMS), DisplayNameAttribute("重置物理参数")]
        public void ResetAllPhysicParams()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.GameController.Instance.ResetPhysicParams();
        }

        [Category(K_CAT_PARAMS), DisplayNameAttribute("地面摩擦力(越大越难滑动)"), NumberRange(0,1)]
        public float GroundFriction
        {
            get {return Game.GameController.GroundFriction;}
            set {Game.GameController.GroundFriction = value;}
        }
        [Category(K_CAT_PARAMS), DisplayNameAttribute("地面弹力(越大越容易弹起)"), NumberRange(0,1)]
        public float GroundBounce
        {
            get {return Game.GameController.GroundBounce;}
            set {Game.GameController.GroundBounce = value;}
        }
        [Category(K_CAT_PARAMS), DisplayNameAttribute("球体摩擦力(越大越难滑动)"), NumberRange(0,1)]
        public float BallFriction
        {
            get {return Game.GameController.BallFriction;}
            set {Game.GameController.BallFriction = value;}
        }
        [Category(K_CAT_PARAMS), DisplayNameAttribute("球体弹力(越大越容易弹起)"), NumberRange(0,1)]
        public float BallBounce
        {
            get {return Game.GameController.BallBounce;}
            set {Game.GameController.BallBounce = value;}
        }
        [Category(K_CAT_PARAMS), DisplayNameAttribute("重力倍数(越大下落越快)"), NumberRange(1f,10f)]
        public float GravityScale
        {
            get {return Game.GameController.GravityScale;}
            set {Game.GameController.GravityScale = value;}
        }

        [Category(K_CAT_DEBUG), DisplayNameAttribute("合成红包")]
        public void DebugComboMoney()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.UIMan.Instance.OpenPopup<Game.PopupComboMoney>(Game.G.Address.PopupComboMoney,true);
        }
        [Category(K_CAT_DEBUG), DisplayNameAttribute("超级红包")]
        public void DebugSuperMoney()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.UIMan.Instance.OpenPopup<Game.PopupSuperMoney>(Game.G.Address.PopupSuperMoney,true);
        }
        [Category(K_CAT_DEBUG), DisplayNameAttribute("幸运红包")]
        public void DebugLuckyMoney()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.UIMan.Instance.OpenPopup<Game.PopupLuckyMoney>(Game.G.Address.PopupLuckyMoney,true);
        }
        [Category(K_CAT_DEBUG), DisplayNameAttribute("目标红包")]
        public void DebugTargetMoney()
        {
            if(Game.GameController.Instance == null)
            {
                return;
            }
            Game.UIMan.Instance.OpenPopup<Game.PopupTargetMoney>(Game.G.Address.PopupTargetMoney,true);
        }

        [Category(K_CAT_DEBUG), DisplayNameAttribute("发送红包数据")]
        public void DebugSendRedpacketData()
        {
            if(Vendor.Instance == null)
            {
                return;
            }
            string json = "{\"action\":\"redpacket_config\",\"jsonData\":{\"code\":\"0\",\"config\":{\"antiMode\":false,\"configId\":\"2cb9db66-32ff-4d18-a47f-3593b388202e\",\"hasExtraRewardv2\":true,\"huanChongStatus\":false,\"index\":0,\"isFullVideo\":false,\"isMoveDown\":true,\"level\":0,\"nextLevelTitleCount\":0,\"realSource\":4,\"source\":1001,\"times\":0,\"type\":3,\"value\":1.87,\"withdrawmode\":0},\"msg\":\"\"}}";
            Vendor.Instance.OnGetSDKData(json);
        }

        public static SROptions Current
        {
            get { return _current; }
        }
        private static SROptions _current;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void OnStartup()
        {
            _current = new SROptions();
            SRServiceManager.GetService<InternalOptionsRegistry>().AddOptionContainer(Current);
        }


        public event SROptionsPropertyChanged PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, propertyName);
			}

			if (InterfacePropertyChangedEventHandler != null)
			{
				InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { InterfacePropertyChangedEventHandler += value; }
			remove { InterfacePropertyChangedEventHandler -= value; }
        }

		private event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;
	}
