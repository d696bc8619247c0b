/// <summary>
/// Kinds of input source; keyboard is its only value.
/// </summary>
public enum InputType
{
	KEYBOARD
}
