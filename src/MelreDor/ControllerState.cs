/*
 * Five controller lifecycle states; None is value 0 and so the default.
 */
namespace MelreDor {
	public enum ControllerState {
		None,
		Starting,
		Started,
		Visible,
		Hidden
	}
}
