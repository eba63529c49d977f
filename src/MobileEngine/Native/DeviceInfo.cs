/*
 * Static, non-instantiable checks on Unity's SystemInfo for platform, iPad model and device
 * identifier.
 */
using System;

using UnityEngine;

namespace MobileEngine.Native
{
	/// <summary>
	/// 手机设备信息
	/// </summary>
	public sealed class DeviceInfo
	{
		private DeviceInfo() { }

		public static bool isAndroidDevice
		{
			get
			{ return SystemInfo.operatingSystem.IndexOf("Android") > -1; }
		}
		public static bool isIOSDevice
		{
			// Lower-cased first, unlike the Android check, which is case-sensitive.
			get
			{ return SystemInfo.operatingSystem.ToLower().IndexOf("ios") > -1; }
		}
		public static bool isIPad
		{
			get
			{ return SystemInfo.deviceModel.IndexOf("iPad") > -1; }
		}
		public static string uniqueId
		{
			get
			{ return SystemInfo.deviceUniqueIdentifier; }
		}
	}
}
