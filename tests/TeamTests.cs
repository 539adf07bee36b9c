using Xunit;

public class TeamTests {
	[Fact]
	public void OpensWithTutorialsSlotsStockAndPagesOfAmys() {
		Game g = Game.AtSelect(60, 200);
		g.Run("tap -200 -280\nwait 3");
		Assert.Equal(5, g.Scene);
		Assert.Contains("text \"ここはチーム編成です。", g.Dump());
		g.Run("tap 160 -130\nwait 3\ntap 160 -130\nwait 3");
		Assert.Equal(1, g.Record(312));
		Assert.Contains("text \"援軍が仲間になりました！", g.Dump());

		// With nine Amys set, the first page shows eight portraits and the right arrow; the next
		// page shows five and swaps the right arrow for a left one.
		g = Game.AtTeam(60, 200, 61, 200, 62, 200, 63, 200, 64, 200, 65, 200, 66, 200, 67, 200, 68, 200);
		string screen = g.Dump();
		Assert.Equal(10, Game.Count(screen, "sprite slot_tnk UI"));
		Assert.Equal(10, Game.Count(screen, "sprite btn_tnk0 UI"));
		Assert.Contains("sprite i_num/anm4 Front -173 -23 ", screen);
		Assert.Equal(8, Game.Count(screen, "sprite amy_team/"));
		Assert.Contains("sprite btn_r UI", screen);
		g.Run("tap 220 -150\nwait 1");
		Assert.Equal(5, Game.Count(g.Dump(), "sprite amy_team/"));
		Assert.DoesNotContain("sprite btn_r UI", g.Dump());
		Assert.Contains("sprite btn_l UI", g.Dump());
		// The same drag from the second page stores 104 in record 40, where the first page gives
		// 100, so the stored value follows the shown page.
		g.Run("down -120 -70\nmove -90 250\nup -90 250\nwait 1");
		Assert.Equal(104, g.Record(40));
		Assert.Contains("sprite btn_l UI", g.Dump());
		g.Run("tap -220 -150\nwait 1\ndown -120 -70\nmove -90 202\nup -90 202");
		Assert.Equal(100, g.Record(41));
	}

	[Fact]
	public void TankDraggedFromItsButtonTakesTheSlotWithItsSpecShown() {
		Game g = Game.AtTeam(51, 3);
		g.Run("down -133 -15\nmove -200 250");
		Assert.Contains("text \"中戦車\"", g.Dump());
		g.Run("up -200 250\nwait 1");
		Assert.Equal(101, g.Record(30));
		Assert.Contains("sprite i_num/anm2 Front -121 -23 ", g.Dump());
		Assert.Contains("sprite i_num/anm5 Front -173 -23 ", g.Dump());
		// The spec text shows only while a tank is being dragged and is gone once it drops.
		Assert.DoesNotContain("text \"中戦車\"", g.Dump());
	}

	[Fact]
	public void SlotTanksSwapOrGoBackToStock() {
		Game g = Game.AtTeam(31, 101, 51, 1);
		// Dropping one slot's tank on another swaps the two values.
		g.Run("down -200 250\nmove -200 202\nup -200 202\nwait 1");
		Assert.Equal(101, g.Record(30));
		Assert.Equal(100, g.Record(31));
		// A drop outside every slot clears the slot to 0.
		g.Run("down -200 250\nmove 0 -250\nup 0 -250\nwait 1");
		Assert.Equal(0, g.Record(30));
		Assert.Contains("sprite i_num/anm1 Front -121 -23 ", g.Dump());
	}

	[Fact]
	public void AmyOnASlotAnswersOkNgOrVgAndGoesBackToTheList() {
		Game g = Game.AtTeam(60, 200, 61, 200, 62, 200);
		g.SetRecord(21, 2);
		g.Run("down -120 -70\nmove -90 250\nup -90 250");
		Assert.Equal(100, g.Record(40));
		Assert.Equal(100, g.Record(60));
		Assert.Contains("sprite bln_ok ", g.Dump());
		g.Run("wait 1\ndown -120 -70\nmove -90 202\nup -90 202");
		Assert.Equal(101, g.Record(41));
		Assert.Contains("sprite bln_ng ", g.Dump());
		g.Run("wait 1\ndown -120 -70\nmove -90 154\nup -90 154");
		Assert.Contains("sprite bln_vg ", g.Dump());
		// Taking an Amy off a slot puts her record back from 100 to 200.
		g.Run("wait 1\ndown -90 250\nmove 0 -250\nup 0 -250\nwait 1");
		Assert.Equal(0, g.Record(40));
		Assert.Equal(200, g.Record(60));
	}

	[Fact]
	public void DeleteEmptiesTheTeamAndRandomFillsIt() {
		Game g = Game.AtTeam(40, 100, 60, 100);
		g.Run("tap -200 -280\nwait 1\ntap -80 -80\nwait 1");
		for (int i = 0; i < 10; i++) Assert.Equal(0, g.Record(30 + i));
		Assert.Equal(0, g.Record(40));
		Assert.Equal(200, g.Record(60));
		Assert.Contains("sprite i_num/anm1 Front -181 -23 ", g.Dump());

		g.Run("tap -100 -280\nwait 1\ntap -80 -80\nwait 1");
		for (int i = 0; i < 10; i++) Assert.Equal(100, g.Record(30 + i));
		Assert.Equal(100, g.Record(40));
		Assert.Equal(100, g.Record(60));
	}

	[Fact]
	public void WithNoTanksAtAllTenLightTanksAreGiven() {
		Game g = Game.AtTeam(30, 0, 31, 0, 32, 0, 33, 0, 34, 0, 35, 0, 36, 0, 37, 0, 38, 0, 39, 0, 50, 0);
		Assert.Contains("軽戦車を10台もらいました", g.Dump());
		Assert.Equal(10, g.Record(50));
		// The tap at 0 -80 closes the gift message so the drag can reach the button.
		g.Run("tap 0 -80\nwait 0.5\ndown -185 -15\nmove -200 250\nup -200 250\nwait 1");
		Assert.Equal(100, g.Record(30));
	}

	[Fact]
	public void ExitGoesBackToTheStageSelect() {
		Game g = Game.AtTeam();
		g.Run("tap 200 -280\nwait 0.2");
		Assert.Equal(1, g.Scene);
	}
}
