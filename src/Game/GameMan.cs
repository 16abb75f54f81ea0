/*
 * Caches the UI, user and data singletons in Init, which also clears the flag that IsInGame
 * reports. AddEvent and SendEvent pass the enum member's name to GEvent, so binding and sending
 * meet on the same string key.
 */
using System;
using DG.Tweening;
using SYROTO;
using SYROTO.Event;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    public class GameMan : GSingleton<GameMan>
    {
        UserMan User;

        UIMan UI;

        DataMan Data;

        GameController GameCon;


        bool _isInGame;

        public bool IsInGame { get { return _isInGame; } }


        public void Init()
        {
            _isInGame = false;

            UI = UIMan.Instance;

            User = UserMan.Instance;

            Data = DataMan.Instance;


        }

        void AddEvent(Events evt, Action<object> callback = null)
        {
            GEvent.Bind(evt.ToString(), callback);
        }

        void SendEvent(Events evt, object data = null)
        {
            GEvent.Send(evt.ToString(), data);
        }


    }
}
