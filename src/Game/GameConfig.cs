/*
 * Holds the game's tuning data as one ScriptableObject asset loaded from Resources under
 * "GameConfig": level, ball and user name tables, a bomb curve and a flag, plus two preset
 * rich-text strings. BallConfigs finds balls by id or by value and steps to the next ball, clamped
 * at the id of the last listed one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SYROTO;

namespace Game
{
    [Serializable]
    public class BallConfigs
    {
        public List<BallConfig> datas;

        public BallConfig Get(int id)
        {
            return datas.FirstOrDefault(c => c.id == id);
        }

        public BallConfig GetByValue(int value)
        {
            return datas.FirstOrDefault(c => c.value == value);
        }

        public bool Contains(int id)
        {
            return Get(id) != null;
        }

        /// <summary>
        /// Id of the last list entry, or -1 for an empty list; GetNext treats it as the top id.
        /// </summary>
        public int LastId
        {
            get
            {
                if (datas.Count > 0)
                {
                    return datas[datas.Count - 1].id;
                }
                return -1;
            }
        }

        /// <summary>
        /// 获取下一等级球, 如果到达最高等级那么只复制当前球
        /// </summary>
        public BallConfig GetNext(int id)
        {
            // With LastId 10, id 9 gives 10, and id 10 gives 11, clamped back to 10; an id that is
            // not listed gives null from Get.
            id++;
            if (id >= LastId)
            {
                id = LastId;
            }
            return Get(id);
        }
    }

    [Serializable]
    public class BallConfig
    {
        public int id;

        public int value;

        public float radius;

        public Color color;

        public int score;
    }

    [CreateAssetMenu(order =1, fileName ="GameConfig", menuName ="Game/Create GameConfig...")]
    public class GameConfig : ScriptableObject
    {
        private static GameConfig _instance;

        public LevelConfigs levels;
        public BallConfigs balls;
        public UserNameConfigs names;
        public AnimationCurve BombCurve;

        [Header("白包选项")]
        public bool IsBlankPacket;

        #region 统一设置静态常用变量
        public const string C_ACTIVITY_RULES_DEFAULT = "<size=55><#EE824D>提现失败原因包括：</color></size>\r\n1.游戏未绑定微信\r\n2.微信未绑定银行卡\r\n3.玩家所在地区，网络波动导致\r\n\r\n<size=55><#EE824D>提现失败解决方案：</color></size>\r\n1.绑定微信且实名认证，其次绑定银行卡\r\n2.尝试切换网络状态或次日进行登录提现";


        public const string C_CASHOUT_INSTARUCTIONS_DEFAULT = "1、由于微信提现支付需实名制，非实名制用户账号无法支持提现，请务必将提现微信号\r\n进行实名认证\r\n2、单笔提现金额最低0.3元，最高2000元\r\n3、提现申请通常1~3个工作日审核到账，请您耐心等待，体谅一下客服妹子\r\n4、0.3元是新人专享福利，每个账号可享受一次\r\n5、如发现作弊、外挂等违规手段获取奖励，我们有权判定奖励无效\r\n6、完成提现金额相关条件，方可进行提现，各提现金额完整条件请查看用户协议第9条";
        #endregion

        /// <summary>
        /// Loaded once and cached; if the asset is missing, Load returns null and every access
        /// tries again.
        /// </summary>
        public static GameConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        public static GameConfig Load() => Resources.Load<GameConfig>("GameConfig");
    }
}
