/*
 * Promo's load states: None after Clear, Loading, then Complete or Error.
 */
namespace MelreDor {
	public enum PromoState {
		None,
		Loading,
		Complete,
		Error
	}
}
