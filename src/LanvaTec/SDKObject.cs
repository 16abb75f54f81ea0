/*
 * Persistent MonoBehaviour that turns Unity lifecycle messages into Action callbacks. Create names
 * its GameObject with GalroZa.K_SDK_OBJECT_NAME and keeps it across scene loads. Focus changes and
 * pause changes both report through OnPause, so a handler may see the same state twice.
 */
using UnityEngine;
using System;

namespace LanvaTec
{
	/// <summary>
	/// SDK对象
	/// </summary>
	internal class SDKObject : MonoBehaviour
	{
		public static SDKObject Create()
		{
			GameObject go = new GameObject();
			go.name = GalroZa.K_SDK_OBJECT_NAME;
			UnityEngine.Object.DontDestroyOnLoad(go);
			return go.AddComponent<SDKObject>();
		}
		
		public Action OnAwake;
		public Action OnUpdate;
		public Action<bool> OnPause;
		public Action OnQuit;

		void Awake() {
			// Awake runs inside AddComponent, before Create returns, so a handler assigned
			// afterwards never receives it.
			OnAwake?.Invoke();
		}
		void Update() {
			OnUpdate?.Invoke();
		}

		/// <summary>
		/// 当应用获取和失去焦点时发出。
		/// </summary>
		void OnApplicationFocus(bool hasFocus) {
			OnPause?.Invoke(!hasFocus);
		}
		void OnApplicationPause(bool pauseStatus) {
			OnPause?.Invoke(pauseStatus);
		}

		void OnApplicationQuit() {
			OnQuit?.Invoke();
		}
	}	
}
