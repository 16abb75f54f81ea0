/*
 * Receiver for native messages. Create makes a persistent GameObject with a fixed name, and the
 * lowercase callback method forwards each JSON string to OnSDKCallback, which GalroZa.Init
 * assigns.
 */
using System;
using UnityEngine;
using Dalladex.LitJson;

namespace LanvaTec
{
	/// <summary>
	/// 生产环境使用的SDK事件回调对象
	/// </summary>
	public class XSSDKObject : MonoBehaviour
	{
		/// <summary> SDK回调对象名称 </summary>
		public const string CALLBACK_OBJECT_NAME = "XSSdkCallback";
		
		/// <summary>
		/// 创建一个回调对象
		/// </summary>
		public static XSSDKObject Create() {
			GameObject go = new GameObject();
			go.name = CALLBACK_OBJECT_NAME;
			DontDestroyOnLoad(go);
			return go.AddComponent<XSSDKObject>();
		}

		//SDK回调事件
		public Action<string> OnSDKCallback;

		public void callback(string jsonData) {
			OnSDKCallback?.Invoke(jsonData);
		}
	}
}
