/// <summary>
/// What a touch goes to: none, the character or the table.
/// </summary>
public enum TouchReceiver
{
	kTouchReceiverNone,
	kTouchReceiverCharacter,
	kTouchReceiverTable
}
