/*
 * The version string this code reports, as a compile-time constant.
 */
namespace MelreDor {
	public static class Version {
		public const string Current = "1.0.0";
	}
}
