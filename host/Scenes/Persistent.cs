// The objects the Start scene holds that keep across scene loads: menu manager with its message panel,
// net manager, input manager and the music player.
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class Persistent
	{
		/// <summary>Builds them once; later calls find them kept.</summary>
		public static void Build()
		{
			if (GameObject.Find("_MenuManager") != null)
				return;
			GameObject menu = Obj("_MenuManager");
			GameObject panel = Obj("MessagePanel", menu);
			GameObject ok = Button("OK", panel, panel, "HidePanel").gameObject;
			GameObject cancel = Button("Cancel", panel, panel, "HidePanel").gameObject;
			MessagePanel messagePanel = Add<MessagePanel>(panel,
				"okButton", ok, "cancelButton", cancel, "modalCollider", Obj("modal", panel),
				"panelBG", Sprite("bg", panel), "text", Text("text", panel));
			Add<MenuManager>(menu, "messagePanel", messagePanel, "onTapSound", Clip("tap"));

			Obj("_NetManager").AddComponent<NetManager>().url = Session.Current.Server;
			Add<InputManager>(Obj("_InputManager"), "inputType", InputType.KEYBOARD);
			Add<BGMPlayer>(Obj("BGM"), "title", Clip("title"), "mainMenu", Clip("mainMenu"), "garage", Clip("garage"));
		}
	}

	public static class StartScene
	{
		public static void Build()
		{
			GameObject blinker = Obj("tapToStart");
			Text("text", blinker, "tap to start");
			Add<StartBlink>(blinker, "blinkRate", 0.5f);
			MenuManager.instance.startBlinker = blinker;
		}
	}

	public static class LoadingScene
	{
		public static void Build()
		{
			Obj("Loading").AddComponent<Loading>();
			Add<Tips>(Text("tip", null).gameObject, "tips", new[] {
				"Collect gas cans before your fuel runs out.",
				"Fill the eco meter to boost.",
				"Swipe left or right to change lanes.",
				"Spend your coins on parts in the garage." });
		}
	}
}
