namespace LanvaTec
{
	public static class CSharpExtension
	{
		/// <summary>
		/// string.IsNullOrEmpty 的扩展写法
		/// </summary>
		public static bool IsNullOrEmpty(this string str) {
			// As an extension it accepts a null receiver: s.IsNullOrEmpty() on null returns true
			// instead of throwing.
			return string.IsNullOrEmpty(str);
		}
		
		/// <summary>
		/// string.IsNullOrEmpty 的相反结果
		/// </summary>
		public static bool IsNotNullOrEmpty(this string str) {
			return !string.IsNullOrEmpty(str);
		}
	}
}
