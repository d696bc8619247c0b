// The how-to-play screen ("Mechanics"): the text for the platform the game runs on and a Back button.
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class MechanicsScene
	{
		public static void Build()
		{
			const string play = "Swipe left or right to change lanes.\nCollect coins and gas cans, avoid obstacles.\nFill the eco meter to boost.";
			Add<TextMeshUpdater>(Obj("mechanics"), "textMesh", Text("howToPlay", null),
				"iPhoneText", Asset("iPhoneText", play + "\n(iPhone)"),
				"AndroidText", Asset("AndroidText", play + "\n(Android)"),
				"UnityEditorText", Asset("UnityEditorText", play + "\nEscape returns to the main menu."));
			GameObject menu = Obj("menu");
			Add<Menu_StartButton>(menu, "onGarage", Clip("onGarage"), "onMechanics", Clip("onMechanics"),
				"onLoading", Clip("onLoading"), "onMainMenu", Clip("onMainMenu"));
			Button("Back", menu, menu, "OpenMainMenu");
		}
	}
}
