/*
 * Wraps LitJson's JsonMapper so that it tolerates nulls. Null or empty input returns default or
 * null without parsing. Any exception is logged through Unity's Debug.Log, even when Log.Enabled
 * is false, and then turned into default, null, or an empty string for ToJson.
 */
using UnityEngine;

namespace LanvaTec
{
	public class JsonParser
	{
		public static T ToObject<T>(string json) {
			if (string.IsNullOrEmpty(json)) {
				return default(T);
			}

			try {
				return Dalladex.LitJson.JsonMapper.ToObject<T>(json);
			}
			catch (System.Exception e) {
				Debug.Log(e.Message);
			}
			return default(T);
		}
		
		public static string ToJson(object obj) {
			try {
				return Dalladex.LitJson.JsonMapper.ToJson(obj);
			}
			catch (System.Exception e) {
				Debug.Log(e.Message);
			}
			return "";
		}
		
		public static Dalladex.LitJson.JsonData ToObject(string json) {
			if (string.IsNullOrEmpty(json)) {
				return null;
			}

			try {
				return Dalladex.LitJson.JsonMapper.ToObject(json);
			}
			catch (System.Exception e) {
				Debug.Log(e.Message);
			}
			return null;
		}
	}
}
