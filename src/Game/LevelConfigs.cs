/*
 * Looks up levels by id and steps to the next one, treating the last list entry as the final
 * level; FinalConfig throws on an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [Serializable]
    public class LevelConfigs
    {
        public List<LevelConfig> datas;

        public LevelConfig Get(int id)
        {
            return datas.FirstOrDefault(c => c.id == id);
        }

        public bool IsFinalLevel(int id)
        {
            return FinalConfig.id == id;
        }

        public LevelConfig FinalConfig => datas[datas.Count - 1];

        /// <summary>
        /// 获取下一关卡, 如果到达最终关卡那么返回最终关卡
        /// </summary>
        public LevelConfig GetNext(int id)
        {
            // With a final id of 20, GetNext(20) returns the final level, while GetNext(5) returns
            // the entry with id 6, or null if none has it.
            id++;
            if (id > FinalConfig.id)
            {
                return FinalConfig;
            }
            return Get(id);
        }
    }

    [Serializable]
    public class LevelConfig
    {
        public int id;

        public int targetValue;

        public int[] dropValues;
    }
}
