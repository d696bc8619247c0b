/*
 * Checks the title screen: eight samples 0.3 apart must see the tap-to-start text both shown and
 * hidden. A tap must then open Loading with a tip, reach MainMenu within 2, and switch from title
 * to menu music.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TitleTests
	{
		[Fact]
		public void TapOnTheBlinkingTitleLoadsTheMainMenuThroughATip()
		{
			using var w = new World();
			Assert.Contains("music: title", w.Show());
			bool shown = false, hidden = false;
			for (int i = 0; i < 8; i++) {
				w.Do("wait 0.3");
				if (w.Show().Contains("text tapToStart/text: tap to start"))
					shown = true;
				else
					hidden = true;
			}
			Assert.True(shown && hidden, "the title text blinks");

			w.Do("tap");
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Matches("text tip: \\w", w.Show());
			Assert.True(w.WaitFor(() => Application.loadedLevelName == "MainMenu", 2));
			Assert.Contains("music: mainMenu", w.Show());
		}
	}
}
