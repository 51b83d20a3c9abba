/// <summary>
/// An implementer is told the new FreemiumState through its one method.
/// </summary>
public interface IFreemiumStateListener
{
	void OnFreemiumStateChange(FreemiumState state);
}
