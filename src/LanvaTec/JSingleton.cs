using System;
namespace LanvaTec
{	
	/// <summary>
	/// 泛型单例-通用
	/// <para>注意无参构造</para>
	/// </summary>
	public class JSingleton<T> where T : class
	{
		/// <summary>
		/// 单例
		/// </summary>
		public static T Instance {
			get {
				// 先判断实例是否存在，不存在再加锁处理
				if (_instance == null) {
					lock (lockobj) {
						// Checked again inside the lock, so a second thread waiting here keeps the first's.
						if (_instance == null) {
							// Passing true allows a non-public parameterless constructor, so T can
							// hide its constructor.
							_instance = (T)Activator.CreateInstance(typeof(T), true);//true无参构造
						}
					}
				}
				return _instance;
			}
		}
		
		/// <summary>单件锁</summary>
		private static readonly object lockobj = new object();
		
		/// <summary>单件实例 </summary>
		protected static T _instance = null;
	}
}
