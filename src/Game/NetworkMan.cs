/*
 * Wraps a GET request so the callback gets the response text as a string, or an empty string when
 * the response is null.
 */
using System;
using SYROTO;
using SYROTO.Runtime.Network;

namespace Game
{
    public class NetworkMan : GSingleton<NetworkMan>
    {
        public void Init()
        {
        }

        public static void BoostLoad(string boostUrl, Action<String> callback)
        {
            GNet.Get(boostUrl, (resp) =>
            {
                var content = "";
                if (resp != null)
                {
                    content = resp.text;
                }

                callback?.Invoke(content);
            }, 20);
        }
    }
}
