/*
 * Sends named events with optional properties to the analytics tracker. TimeEvent records the
 * realtime clock under an event name. The next TrackEvent of that name removes the entry and adds
 * the elapsed seconds, so each TimeEvent times one track.
 */
using TelvelixPlatform;
using System.Collections.Generic;
using UnityEngine;

namespace MelreDor {
	/// <summary>
	/// Hands events to the analytics service. A timed event carries its duration in seconds when
	/// it is tracked.
	/// </summary>
	public class Analytics : MonoBehaviour {

		public const string DurationProperty = "$duration";

		private readonly Dictionary<string, float> timedEvents = new Dictionary<string, float>();

		public void TimeEvent(string eventName) {
			timedEvents[eventName] = Time.realtimeSinceStartup;
		}

		public void TrackEvent(string eventName) {
			TrackEvent(eventName, null);
		}

		public void TrackEvent(string eventName, Dictionary<string, object> properties) {
			// The caller's dictionary is copied, so adding the duration never alters it.
			var eventProperties = properties != null ? new Dictionary<string, object>(properties) : new Dictionary<string, object>();
			float startTime;
			if (timedEvents.TryGetValue(eventName, out startTime)) {
				timedEvents.Remove(eventName);
				// For example, TimeEvent at 10.0 seconds and TrackEvent at 12.5 seconds sends
				// $duration 2.5.
				eventProperties[DurationProperty] = Time.realtimeSinceStartup - startTime;
			}
			DebugUtil.Log("Analytics.TrackEvent " + eventName);
			AnalyticsService.Tracker.Track(eventName, eventProperties);
		}
	}
}
