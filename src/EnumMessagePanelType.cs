/// <summary>
/// Kinds of message panel, from choice and dialog to confirm and cancel.
/// </summary>
public enum EnumMessagePanelType
{
	CHOICE,
	DIALOG,
	CONFIRM,
	CANCEL
}
