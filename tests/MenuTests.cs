using Xunit;

public class MenuTests {
	[Fact]
	public void StartShowsLogoThenTitleMenu() {
		Game g = new Game();
		g.Run("wait 1");
		Assert.Contains("sprite sgn_hmlogo Char", g.Dump());
		g.Run("wait 3");
		string screen = g.Dump();
		Assert.Equal(0, g.Scene);
		foreach (string s in new[] { "bg_titl", "btn_menu0", "btn_menu1", "btn_menu2", "i_btn_hm" }) {
			Assert.Contains("sprite " + s + " ", screen);
		}
		Assert.Equal(2, screen.Split("sprite i_lock ").Length - 1);
		Assert.Contains("[Adfurikun] banner", g.Output);
		Assert.DoesNotContain("Exception", g.Output);
	}

	[Fact]
	public void MenuButtonsOpenTheirScenesUnlessLocked() {
		Game g = new Game();
		g.Run("wait 6\ntap 0 -40\ntap 30 -120");
		Assert.Equal(0, g.Scene);
		Assert.Contains("OpenURL: https://play.google.com", g.Run("tap -180 -200"));
		g.Run("tap -30 40");
		Assert.Equal(1, g.Scene);

		g = new Game();
		g.SetRecord(12, 5);
		g.Run("wait 6\ntap 0 -40");
		Assert.Equal(4, g.Scene);
		Assert.Equal(1, g.Record(10));
	}
}
