// The main menu ("MainMenu"): Start/Garage/Mechanics with the register prompt, the social login button and
// greeting, the registration form, the leaderboard, the settings panel and the quit panel.
using Mirage;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static class MainMenuScene
	{
		public static void Build()
		{
			// Menu_StartButton lives on this object, and Start, Garage, Mechanics and the prompt's
			// buttons all send their clicks to it.
			GameObject menu = Obj("menu");
			GameObject prompt = Hidden("registerPrompt", menu);
			// The two prompt texts match the ones the race scene gives GameManager.
			Add<Menu_StartButton>(menu, "onGarage", Clip("onGarage"), "onMechanics", Clip("onMechanics"),
				"onLoading", Clip("onLoading"), "onMainMenu", Clip("onMainMenu"), "registerPromptWindow", prompt,
				"registerPromptTextArea", Text("text", prompt),
				"onHighScorePrompt", Asset("onHighScorePrompt", "New best score!\nRegister to enter the leaderboard."),
				"regularPrompt", Asset("regularPrompt", "Register to keep your coins and parts\nand join the leaderboard."));
			Button("Start", menu, menu, "StartGame");
			Button("Garage", menu, menu, "OpenGarage");
			Button("Mechanics", menu, menu, "OpenMechanics");
			// Later and Close on the prompt call different handlers.
			Button("Later", prompt, menu, "CancelRegisterPrompt");
			Button("Close", prompt, menu, "HideRegisterPrompt");

			GameObject reg = Obj("registrationMenu");
			GameObject form = Hidden("registration", reg);
			// panel is read from MenuManager.instance, so that instance must be set when Build
			// runs; every registered scene runs Persistent.Build first.
			RegistrationUpdater registration = Add<RegistrationUpdater>(reg, "window", form, "successWindow", Hidden("success", reg),
				"failedWindow", Hidden("failed", reg), "modal", Hidden("modal", reg), "fail", Clip("fail"), "success", Clip("success"),
				"panel", MenuManager.instance.messagePanel);
			// Each name fills two fields: for email, the caption text goes to email and the input
			// to subemail.
			foreach (string name in new[] { "firstName", "lastName", "email", "address", "contact" }) {
				tk2dUITextInput input = Input(name, form);
				Set(registration, name, Text("caption", input.gameObject), "sub" + name, input);
			}
			Button("Register", form, reg, "Register");
			Button("Cancel", form, reg, "Cancel");

			GameObject fb = Obj("fb");
			// The prompt also serves FB_Button as regPromptWindow, and its button calls the fb
			// object's own OnButtonClicked.
			Add<FB_Button>(fb, "updater", registration, "fbButton", Button("Facebook", fb, fb, "OnButtonClicked"),
				"regPromptWindow", prompt, "playerName", Text("greeting", fb));

			GameObject lb = Obj("leaderboardMenu");
			GameObject board = Hidden("leaderboard", lb), wait = Hidden("wait", lb), failed = Hidden("failed", lb);
			// Ten rows, row1 to row10, plus a separate player row for the player's own entry.
			LeaderboardRow[] rows = new LeaderboardRow[10];
			for (int i = 0; i < rows.Length; i++)
				rows[i] = Row("row" + (i + 1), board);
			Add<LeaderboardUpdater>(lb, "rows", rows, "playerRow", Row("player", board), "leaderBoard", board,
				"waitModal", wait, "failedUpdateModal", failed, "showModal", Hidden("modal", lb));
			// The Leaderboard button sits in the main menu but calls Show on the leaderboard
			// object.
			Button("Leaderboard", menu, lb, "Show");
			Button("Close", board, lb, "Hide");
			Text("text", wait, "Updating Leaderboard...");
			Button("Cancel", wait, lb, "CancelSync");
			Text("text", failed, "Leaderboard update failed.");
			Button("OK", failed, lb, "HideFailedDialog");

			GameObject settings = Obj("settingsMenu");
			GameObject panel = Hidden("settings", settings);
			// Both toggles report to the same UpdateSettings.
			Add<SettingsUpdater>(settings, "sfx", Toggle("sfx", panel, settings, "UpdateSettings"),
				"bgm", Toggle("bgm", panel, settings, "UpdateSettings"), "menuObject", panel, "modal", Hidden("modal", settings));
			Button("Settings", menu, settings, "Show");
			Button("Close", panel, settings, "Hide");

			GameObject quit = Obj("quitMenu");
			GameObject quitPanel = Hidden("quit", quit);
			Add<QuitApp>(quit, "panel", quitPanel);
			Text("text", quitPanel, "Quit the game?");
			Button("Yes", quitPanel, quit, "QuitApplication");
			Button("No", quitPanel, quit, "Hide");
		}

		/// <summary>A leaderboard line: rank, name and score texts and the highlight for the player's own entry.</summary>
		static LeaderboardRow Row(string name, GameObject board)
		{
			GameObject row = Obj(name, board);
			// The highlight starts hidden and carries the <you> mark.
			GameObject highlight = Hidden("highlight", row);
			Text("mark", highlight, "<you>");
			return Add<LeaderboardRow>(row, "rowRank", Text("rank", row), "rowName", Text("name", row),
				"rowScore", Text("score", row), "highlight", highlight);
		}
	}
}
