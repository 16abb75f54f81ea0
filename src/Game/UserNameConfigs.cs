/*
 * Table of preset user names, each with a money amount, looked up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYROTO;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class UserNameConfigs
    {
        public List<UserNameConfig> datas;

        public UserNameConfig Get(int id)
        {
            return datas.FirstOrDefault(c => c.id == id);
        }

        /// <summary>
        /// The random number goes to Get as an id, not a list index, so the result is null when no
        /// entry has that id.
        /// </summary>
        public UserNameConfig GetRandomConfig => Get(GSingleton<ToolsMan>.Instance.GetRandomNumber(0, datas.Count));
    }

    [Serializable]
    public class UserNameConfig
    {
        [Header("ID")]
        public int id;

        [Header("名称")]
        public string name;

        [Header("钱数")]
        public float money;
    }
}
