/*
 * Saves and loads the player's progress as one JSON file in Application.persistentDataPath through
 * LitJson's JsonMapper. LoadOrCreat reads the file, maps it to UserData and fills in a default
 * name and level. A missing, empty or unparsable file gives a fresh user instead, and the file is
 * left as it is until Save overwrites it with the whole object.
 */
using System.Collections.Generic;
using System.IO;
using Dalladex.LitJson;
using UnityEngine;
using SYROTO;

namespace Game
{
    [System.Serializable]
    public class UserData
    {
        /// <summary>
        /// 用户Code
        /// </summary>
        public string uid;

        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName;

        /// <summary>
        /// 等级
        /// </summary>
        public int level;

        /// <summary>
        /// 当前分数
        /// </summary>
        public int score;

        /// <summary>
        /// 炸弹数量
        /// </summary>
        public int bombNum;
        
        /// <summary>
        /// 锤子数量
        /// </summary>
        public int hammerNum;

        /// <summary>
        /// 球记录
        /// </summary>
        public List<UserBallInfo> balls;
    }

    [System.Serializable]
    public class UserBallInfo
    {
        public int id;
        public float x;
        public float y;

        /// <summary>
        /// x and y hold a ball's local position as two floats, converted to and from Vector2 here.
        /// </summary>
        public Vector2 GetLocalPosition()
        {
            return new Vector2(x, y);
        }

        public void SetLocalPosition(Vector2 pos)
        {
            x = pos.x;
            y = pos.y;
        }
    }

    public class UserDataIO
    {
        /// <summary>
        /// Creates the directory on first use, so writing the save file does not fail on a missing
        /// folder.
        /// </summary>
        public static string UserDataSaveDir
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return dir;
            }
        }

        /// <summary>
        /// The name ends in .bin, but Save writes plain JSON text into it.
        /// </summary>
        public const string SAVED_USER_DATA_NAME = "bubble_saved_user_data.bin";

        public const string DEFAULT_USER_NAME = "User01";

        public static string UserDataSaveFile => Path.Combine(UserDataSaveDir, SAVED_USER_DATA_NAME);

        /// <summary>
        /// 加载用户数据, 如果不存在那么创建
        /// </summary>
        public static UserData LoadOrCreat()
        {
            if (File.Exists(UserDataSaveFile))
            {
                string json = File.ReadAllText(UserDataSaveFile);

                if (!string.IsNullOrEmpty(json))
                {
                    try
                    {
                        return ValidateData(JsonMapper.ToObject<UserData>(json));
                    }
                    catch (System.Exception ex)
                    {
                        // A parse failure is only logged; the caller then gets a new default user
                        // as if no file existed.
                        UnityEngine.Debug.Log(ex);
                    }
                }
            }

            return Create();
        }

        /// <summary>
        /// 数据合法性检测
        /// </summary>
        static UserData ValidateData(UserData data)
        {
            if (string.IsNullOrEmpty(data.userName))
            {
                data.userName = DEFAULT_USER_NAME;
            }
            // Level 0 is taken as unset and becomes 1, matching what Create gives a new user.
            if (data.level == 0)
            {
                data.level = 1;
            }

            return data;
        }

        /// <summary>
        /// 保存用户数据
        /// </summary>
        public static void Save(UserData data)
        {
            GLog.D("--- Save UserData  ---", "");
            string json = JsonMapper.ToJson(data);
            // Each save replaces the whole file.
            File.WriteAllText(UserDataSaveFile, json);
        }

        /// <summary>
        /// 创建新用户
        /// </summary>
        public static UserData Create()
        {
            // A new user starts at level 1 with an empty ball list sized for 20, and no uid,
            // score, bombs or hammers.
            return new UserData()
            {
                userName = DEFAULT_USER_NAME,
                level = 1,
                balls = new List<UserBallInfo>(20)
            };
        }
        
        /// <summary>
        /// 创建测试用户
        /// </summary>
        public static UserData TestUser01()
        {
            return new UserData()
            {
                userName = "TestUser01",
                level = 1,
                balls = new List<UserBallInfo>(20)
            };
        }
    }
}
