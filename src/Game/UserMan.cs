using SYROTO;
using SYROTO.Event;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The player's saved data, money and skill counts.
    /// </summary>
    public class UserMan : GSingleton<UserMan>
    {
        private const string K_GUIDE = "user_guide";

        private UserData _userData;
        private float _userMoney;
        private float _lastMoney;

        public UserData UserData => _userData ?? (_userData = UserDataIO.LoadOrCreat());

        public float UserMoney => _userMoney;

        /// <summary>
        /// The balance before the latest change, so the money label can roll from it.
        /// </summary>
        public float LastMoney => _lastMoney;

        public bool IsOpenBusiness => Vendor.Instance.IsBusinessOpen;

        /// <summary>
        /// True until the first guide has been closed; kept across starts.
        /// </summary>
        public bool IsGuide
        {
            get => PlayerPrefs.GetInt(K_GUIDE, 1) == 1;
            set
            {
                PlayerPrefs.SetInt(K_GUIDE, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Needs Vendor.Init first: every later balance sync from the SDK comes back here.
        /// </summary>
        public void Init()
        {
            _userData = UserDataIO.LoadOrCreat();
            _userMoney = 0;
            _lastMoney = 0;
            Vendor.Instance.GetUserMoney(OnUserMoney);
        }

        private void OnUserMoney(float money)
        {
            _lastMoney = _userMoney;
            _userMoney = money;
            GEvent.Send(G.InGame.USERMONEYEVENT, money);
        }

        /// <summary>
        /// Takes the level, score and board from the running game, then writes the file. A board
        /// that holds the level's target has finished that level, so the next one is kept.
        /// </summary>
        public void Save()
        {
            var game = GameController.Instance;
            if (game != null && game.LevelConfig != null)
            {
                var level = game.LevelConfig;
                var balls = game.OutputBallInfo();
                if (balls.Exists(b => game.GetBallConfig(b.id)?.value >= level.targetValue))
                {
                    level = GameConfig.Instance.levels.GetNext(level.id) ?? level;
                }
                UserData.level = level.id;
                UserData.score = game.Score;
                UserData.balls = balls;
            }
            UserDataIO.Save(UserData);
        }

        /// <summary>
        /// Reports the action n times to the task and achievement lists, whose tags share
        /// ActionType's numbers.
        /// </summary>
        public void AddActionNumber(ActionType type, int n = 1)
        {
            for (int i = 0; i < n; i++)
            {
                Vendor.Instance.ReportTask((TaskTag)type);
                Vendor.Instance.ReportAchievement((TaskTag)type);
            }
        }

        public void AddHammmerNum(int n)
        {
            UserData.hammerNum += n;
            OnSkillChanged(SkillType.Hammer, UserData.hammerNum);
        }

        public void SubHammmerNum(int n)
        {
            UserData.hammerNum = Mathf.Max(0, UserData.hammerNum - n);
            OnSkillChanged(SkillType.Hammer, UserData.hammerNum);
        }

        public void AddBombNum(int n)
        {
            UserData.bombNum += n;
            OnSkillChanged(SkillType.Bomb, UserData.bombNum);
        }

        public void SubBombNum(int n)
        {
            UserData.bombNum = Mathf.Max(0, UserData.bombNum - n);
            OnSkillChanged(SkillType.Bomb, UserData.bombNum);
        }

        /// <summary>
        /// UISkillButton listens on the skill's name.
        /// </summary>
        private void OnSkillChanged(SkillType type, int num)
        {
            Save();
            GEvent.Send(type.ToString(), num);
        }
    }
}
