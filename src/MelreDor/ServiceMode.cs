namespace MelreDor {
	/// <summary>
	/// Named as TelvelixPlatform.CrossPromoAPI names them, so Controller.ServiceMode can parse one
	/// from the other.
	/// </summary>
	public enum ServiceMode {
		None,
		Feed
	}
}
