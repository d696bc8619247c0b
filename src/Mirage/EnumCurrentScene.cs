/*
 * Names the scene the game is in; Session maps scene names to these values.
 */
namespace Mirage
{
	public enum EnumCurrentScene
	{
		START,
		MAINMENU,
		GARAGE,
		MECHANICS,
		INGAME,
		LOADING,
		MENU
	}
}
