/// <summary>
/// A tool group's x position on the table in the free and in the premium layout.
/// </summary>
[System.Serializable]
public class ToolGroupPosition
{
	public float freeState;
	public float premiumState;
}
