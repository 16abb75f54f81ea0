// Stand-in for Unity's Java class com.unity3d.player.UnityPlayer: UnitySendMessage delivers to a named object's method at the next frame.
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string obj, string method, string msg)
        {
            Player.Post(() =>
            {
                var go = GameObject.Find(obj);
                if (go != null) go.SendMessage(method, msg);
            });
        }
    }
}
