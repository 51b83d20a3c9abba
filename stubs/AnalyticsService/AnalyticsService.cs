// Stand-in for the analytics service: each tracked event is written as a JSON line to a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace AnalyticsService
{
	public static class Tracker
	{
		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "analytics.jsonl"); } }

		public static void Track(string eventName, IDictionary<string, object> properties)
		{
			string line = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "event", eventName },
				{ "properties", properties ?? new Dictionary<string, object>() },
				{ "time", DateTime.UtcNow.ToString("o") }
			});
			File.AppendAllText(FilePath, line + "\n");
		}
	}
}
