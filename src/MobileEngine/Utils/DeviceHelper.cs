/*
 * Reports, on Android only, whether Escape or Home was pressed down this frame, so callers must
 * poll it every frame.
 */
using UnityEngine;

namespace MobileEngine.Utils
{
	/// <summary>
	/// 设备便利方法
	/// </summary>
	public sealed class DeviceHelper
	{
		private DeviceHelper() { }

		/// <summary>
		/// 判断返回键是否被按下
		/// </summary>
		public static bool isBackKeyPressed
		{
			get
			{ return Application.platform == RuntimePlatform.Android && (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)); }
		}
	}
}
