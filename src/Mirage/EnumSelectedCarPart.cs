namespace Mirage
{
	/// <summary>
	/// The garage's part slots; NONE is 0 so the menus index by value - 1.
	/// </summary>
	public enum EnumSelectedCarPart
	{
		NONE,
		BUMPER,
		PAINT,
		RIMS,
		SIDESKIRTS,
		DECALS,
		SPOILERS,
		FRONTBUMPER,
		BACKBUMPER,
		SIDEDECAL,
		FRONTDECAL
	}
}
