/// <summary>
/// Kinds of input event; it holds a single value, Click.
/// </summary>
public enum EnumInputEvents
{
	Click
}
