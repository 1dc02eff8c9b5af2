// Stand-in for the Unity engine, the host of these scripts: the device that the game runs on,
// and PlayerPrefs kept in a file beside the program so that they stay across launches.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Members are named only where the scripts name them.
	/// </summary>
	public enum TextureFormat
	{
		ASTC_RGBA_4x4 = 54,
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine's id where it has one, else "n/a"; a test may set it.
		/// </summary>
		public static string deviceUniqueIdentifier = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "n/a";

		/// <summary>
		/// No GPU here, so no format is supported until a test adds one.
		/// </summary>
		public static readonly HashSet<TextureFormat> supportedTextureFormats = new HashSet<TextureFormat>();

		public static bool SupportsTextureFormat(TextureFormat format)
		{
			return supportedTextureFormats.Contains(format);
		}
	}

	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static readonly Dictionary<string, string> prefs = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			string value;
			return prefs.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			prefs.Remove(key);
			Save();
		}

		static void Save()
		{
			File.WriteAllText(file, JsonConvert.SerializeObject(prefs));
		}
	}
}
