/*
 * Event names sent to the analytics tracker, as exact strings. They cover app start and close,
 * taps on the home-screen icons, and an impression of the cross-promotion icon.
 */
namespace MelreDor {
	public static class MixpanelConstants {
		public const string EventAppStarted = "App Started";
		public const string EventAppClosed = "App Closed";
		public const string EventSettingsClicksHomeScreenIcon = "Settings - Clicks Home Screen Icon";
		public const string EventForParentsClicksHomeScreenIcon = "For Parents - Clicks Home Screen Icon";
		public const string EventXPromoClicksHomeScreenIcon = "XPromo - Clicks Home Screen Icon";
		public const string EventXPromoImpressionIconOnHomeScreen = "XPromo - Impression Icon On Home Screen";
	}
}
