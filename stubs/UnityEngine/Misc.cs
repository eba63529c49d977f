// Stand-in for the Unity 4 engine (UnityEngine): Application, PlayerPrefs (kept in a file), Screen, SystemInfo, Debug and the Android bridge (absent here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Gives WindowsPlayer, OSXPlayer or LinuxPlayer depending on the host OS, so it never
		/// reports an editor or mobile platform. Unity reports the editor values inside the editor,
		/// and Android or IPhonePlayer on those devices.
		/// </summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				{
					return RuntimePlatform.WindowsPlayer;
				}
				return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// Carried out by the Player at the end of the current frame.
		public static void LoadLevel(string name)
		{
			Player.pendingLevel = name;
		}

		// Tells the host to stop; like Unity on quitting, the preferences are written out.
		public static void Quit()
		{
			PlayerPrefs.Save();
			Player.QuitRequested = true;
		}

		/// <summary>
		/// Only writes the address to the console, while Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	// Preferences in a JSON file (ints as numbers, strings as strings). Set* changes memory; Save writes the file.
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.txt";
		static Dictionary<string, object> data;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
				{
					data = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						{
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
							}
						}
					}
				}
				return data;
			}
		}

		// Forgets what is in memory; the next access reads the file again (a restart, for tests).
		public static void Reload() { data = null; }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static void SetInt(string key, int value) { Data[key] = value; }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static void SetString(string key, string value) { Data[key] = value ?? ""; }

		public static bool HasKey(string key) { return Data.ContainsKey(key); }

		public static void DeleteKey(string key) { Data.Remove(key); }

		public static void DeleteAll() { Data.Clear(); }

		public static void Save()
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> kv in Data)
					{
						if (kv.Value is int i)
						{
							w.WriteNumber(kv.Key, i);
						}
						else
						{
							w.WriteString(kv.Key, (string)kv.Value);
						}
					}
					w.WriteEndObject();
				}
				string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
				Directory.CreateDirectory(dir);
				File.WriteAllBytes(FilePath, ms.ToArray());
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Stays at 854 by 480 until SetResolution is called, whereas Unity reports the real screen
		/// or window size.
		/// </summary>
		public static int width { get; private set; } = 854;
		public static int height { get; private set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// Only records the two sizes and ignores fullscreen, while Unity also changes the actual
		/// display mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Describes the machine this runs on.
	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static string deviceModel { get { return Environment.MachineName + " (" + RuntimeInformation.ProcessArchitecture + ")"; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}

		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }

		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
	}

	// There is no Java VM off Android: every use throws.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw NoVm();
		}

		internal AndroidJavaObject()
		{
		}

		internal static Exception NoVm() { return new Exception("no Java VM here"); }

		public void Call(string methodName, params object[] args) { throw NoVm(); }
		public T GetStatic<T>(string fieldName) { throw NoVm(); }
		public T CallStatic<T>(string methodName, params object[] args) { throw NoVm(); }

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw NoVm();
		}
	}
}
