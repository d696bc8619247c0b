namespace Mirage
{
	/// <summary>
	/// The garage's colour swatches, in button order.
	/// </summary>
	public enum EnumCarColor
	{
		WHITE,
		YELLOW,
		BLUE,
		GREEN,
		RED,
		GRAY,
		ASH,
		BLACK
	}
}
