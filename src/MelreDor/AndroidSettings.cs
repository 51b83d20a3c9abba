using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// The settings the native settings screen shows and edits, read from the game's PlayerPrefs.
	/// </summary>
	public static class AndroidSettings {

		/// <summary>
		/// Each key with its default, as the game reads it.
		/// </summary>
		static readonly Dictionary<string, int> keys = new Dictionary<string, int> {
			{"sound_enabled", 1},
			{"save_snapshots_enabled", 1},
			{Parents.ParentsPrefsKey, 1}
		};

		public static string GetSettingsString() {
			var settings = new Dictionary<string, int>();
			foreach (var key in keys) {
				settings[key.Key] = PlayerPrefs.GetInt(key.Key, key.Value);
			}
			return JsonConvert.SerializeObject(settings);
		}
	}
}
