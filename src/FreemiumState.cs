/// <summary>
/// An item's state: Free is value 0 and so the default, and the other value is Premium.
/// </summary>
public enum FreemiumState
{
	Free,
	Premium
}
