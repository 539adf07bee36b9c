using System;
using Xunit;

public class SelectTests {
	[Fact]
	public void ScreenShowsAreaTicketsStagesAndBoxesAndMakesTheDailyMap() {
		Game g = new Game();
		g.SetRecord(24, 1);
		g.Run(Game.ToSelect);
		string screen = g.Dump();
		Assert.Equal(1, g.Scene);
		Assert.Contains("text \"はじまりの草原\" 0 324", screen);
		Assert.Equal(5, Game.Count(screen, "sprite tkt_icn "));
		Assert.Equal(60, Game.Count(screen, "sprite btn_stg_clear ") + Game.Count(screen, "sprite btn_stg_lock "));
		Assert.Equal(5, Game.Count(screen, "sprite btn_stg_get0 "));
		Assert.Equal(1, Game.Count(screen, "sprite btn_stg_1day "));
		Assert.Matches("LuckyAmy:[0-9]+:.+", g.Output);
		Assert.Equal((DateTime.Now - new DateTime(1970, 1, 1)).Days, g.Record(22));
		Assert.Equal(0, g.Record(24));
		Assert.EndsWith("|0|0|デイリーステージ", g.SRecord(11));
		Assert.Equal(121, g.SRecord(11).Split('|')[0].Length);
		Assert.DoesNotContain("Exception", g.Output);
	}

	[Fact]
	public void TutorialShowsLetterByLetterThenStepsOnAndIsDoneOnce() {
		Game g = new Game();
		g.Run(Game.ToSelect);
		Assert.Matches("text \"よう[^\"^]*\" ", g.Dump());
		Assert.DoesNotContain("trl_next", g.Dump());
		g.Run("tap 0 0");
		Assert.Contains("text \"ようこそ！ここはステージ選択です。^光っているボタンで出撃しよう\"", g.Dump());
		g.Run("wait 0.5\ntap 160 -160\nwait 3");
		Assert.Contains("text \"出撃にはチケットを1枚使います。", g.Dump());
		Assert.Equal(0, g.Record(310));
		g.Run("tap 160 -160\nwait 0.5");
		Assert.Equal(1, g.Record(310));
		Assert.DoesNotContain("trl_wnd", g.Dump());
	}

	[Fact]
	public void PageArrowsGoAsFarAsTheAreasReached() {
		Game g = Game.AtSelect(18, 1);
		Assert.Contains("sprite btn_r ", g.Dump());
		Assert.DoesNotContain("sprite btn_l ", g.Dump());
		g.Run("tap 220 0\nwait 1");
		Assert.Equal(1, g.Record(16));
		Assert.Contains("text \"みどりの森\"", g.Dump());
		Assert.DoesNotContain("sprite btn_r ", g.Dump());
		g.Run("tap 220 0\nwait 1");
		Assert.Equal(1, g.Record(16));
		g.Run("tap -220 0\nwait 1");
		Assert.Equal(0, g.Record(16));
		Assert.Contains("text \"はじまりの草原\"", g.Dump());
	}

	[Fact]
	public void StageButtonAsksThenUsesATicketAndStartsTheBattle() {
		Game g = Game.AtSelect(12, 3);
		g.Run("tap -115 150\nwait 1");
		Assert.Contains("text \"このチームで出撃しますか？\"", g.Dump());
		Assert.Equal(10, Game.Count(g.Dump(), "sprite btn_tnk0 Dlg"));
		g.Run("tap -80 -90\nwait 0.2");
		Assert.Equal(2, g.Scene);
		Assert.Equal(4, g.Record(25));
		Assert.Equal(0, g.Record(10));
		Assert.Equal(0, g.Record(11));
	}

	[Fact]
	public void WithoutTicketsAMovieGivesOneBackOrOfflineItSaysSo() {
		Game g = new Game();
		g.SetRecord(310, 1);
		g.SetRecord(25, 0);
		g.SetRecord(26, g.Now);
		g.Run(Game.ToSelect + "\ntap -115 150\nwait 1");
		Assert.Contains("動画を見てチケットをもらいますか？", g.Dump());
		g.Run("tap -80 -80\nwait 0.5");
		Assert.Contains("[Adfurikun] movie reward played", g.Output);
		Assert.Equal(1, g.Record(25));
		Assert.Equal(1, g.Scene);

		g.SetRecord(25, 0);
		g.Run("offline\ntap -115 150\nwait 1");
		Assert.Contains("通信できる所で動画を見ると", g.Dump());
	}

	[Fact]
	public void WithoutATeamTheDialogLeadsToTheTeamScreen() {
		Game g = new Game();
		g.SetRecord(310, 1);
		for (int i = 0; i < 10; i++) g.SetRecord(30 + i, 0);
		g.Run(Game.ToSelect + "\ntap -115 150\nwait 1");
		Assert.Contains("チームに戦車がいません。", g.Dump());
		g.Run("tap 0 -80\nwait 0.2");
		Assert.Equal(5, g.Scene);
		Assert.Equal(5, g.Record(25));
	}

	[Fact]
	public void BoxesAreLockedThenStartThePreyStageThenOpenForATankThenWait() {
		Game g = Game.AtSelect(12, 4);
		g.Run("tap -115 50\nwait 1");
		Assert.DoesNotContain("i_window", g.Dump());

		g = Game.AtSelect(12, 5);
		g.Run("tap -115 50\nwait 1\ntap -80 -90\nwait 0.2");
		Assert.Equal(2, g.Scene);
		Assert.Equal(3, g.Record(10));
		Assert.Equal(0, g.Record(11));

		g = Game.AtSelect(12, 5, 290, g.Now - 1);
		int stock = 0;
		for (int t = 0; t < 8; t++) stock += g.Record(50 + t);
		g.Run("tap -115 50\nwait 1");
		int after = 0;
		for (int t = 0; t < 8; t++) after += g.Record(50 + t);
		Assert.Equal(stock + 1, after);
		Assert.Contains("を手に入れました！", g.Dump());
		Assert.InRange(g.Record(290) - g.Now, 1790, 1800);
		g.Run("tap 0 -80\nwait 0.5");
		Assert.Matches("text \"あと(29:[0-9]{2}|30:00)\"", g.Dump());
	}

	[Fact]
	public void DailyBoxStartsTheDailyStageAndIsDoneUntilTomorrow() {
		Game g = Game.AtSelect(12, 55, 18, 5, 16, 5);
		g.Run("tap -115 -50\nwait 1\ntap -80 -90\nwait 0.2");
		Assert.Equal(2, g.Scene);
		Assert.Equal(4, g.Record(10));
		Assert.Equal(55, g.Record(11));

		g = Game.AtSelect(12, 55, 18, 5, 16, 5, 24, 1, 22, (int)g.Call("GameUtil", "today"));
		Assert.Contains("text \"また明日\"", g.Dump());
		g.Run("tap -115 -50\nwait 1");
		Assert.Equal(1, g.Scene);
		Assert.DoesNotContain("i_window", g.Dump());
	}

	[Fact]
	public void StudyListPagesStampsAndStartsAStage() {
		Game g = Game.AtSelect(341, 2);
		g.Run("tap -120 -280\nwait 1");
		string list = g.Dump();
		Assert.Contains("text \"訓練ステージ\"", list);
		Assert.Contains("text \"1/2\"", list);
		Assert.Equal(1, Game.Count(list, "sprite stdy_stmp Dlg 0 115 "));
		g.Run("tap 100 -205\nwait 1");
		Assert.Contains("text \"2/2\"", g.Dump());
		g.Run("tap 0 115\nwait 0.2");
		Assert.Equal(2, g.Scene);
		Assert.Equal(5, g.Record(10));
		Assert.Equal(9, g.Record(11));
	}

	[Fact]
	public void PendingStudyPrizeIsDrawnOnEntering() {
		Game g = Game.AtSelect(343, 1);
		Assert.Equal(2, g.Record(343));
		Assert.Matches("text \"訓練のごほうびに\\^.+を手に入れました！\"", g.Dump());
	}

	[Fact]
	public void TappingTheFlyingKidGivesATicket() {
		Game g = Game.AtSelect(25, 2);
		g.Run("wait 5");
		string kid = Array.Find(g.Dump().Split('\n'), l => l.StartsWith("sprite skykid"));
		string[] f = kid.Split(' ');
		g.Run("tap " + (int)float.Parse(f[3]) + " " + ((int)float.Parse(f[4]) - 96));
		Assert.Equal(3, g.Record(25));
	}

	[Fact]
	public void ProgressIsToldOnEnteringAndTheInterstitialShowsAfterThreeWins() {
		Game g = Game.AtSelect(12, 10);
		Assert.Contains("text \"はじまりの草原をクリアしました！^新しいエリアへ進めます\"", g.Dump());
		Assert.Equal(1, g.Record(18));
		g = Game.AtSelect(19, 100);
		Assert.Contains("宝箱を敵に取り返されました", g.Dump());
		Assert.Equal(0, g.Record(19));
		g = Game.AtSelect(20, 100);
		Assert.Contains("宝箱を取り返しました！", g.Dump());
		Assert.Equal(0, g.Record(20));

		g = Game.AtSelect(12, 5, 28, 3);
		Assert.Contains("[Adfurikun] interstitial", g.Output);
		Assert.Equal(0, g.Record(28));
		g = new Game();
		g.SetRecord(12, 5);
		g.SetRecord(28, 3);
		g.Run("offline\n" + Game.ToSelect);
		Assert.DoesNotContain("[Adfurikun] interstitial", g.Output);
	}

	[Fact]
	public void ExitGoesToTheTitleAndTeamToTheTeamScreen() {
		Game g = Game.AtSelect();
		g.Run("tap 200 -280\nwait 0.2");
		Assert.Equal(0, g.Scene);
		g = Game.AtSelect();
		g.Run("tap -200 -280\nwait 0.2");
		Assert.Equal(5, g.Scene);
	}

	[Fact]
	public void TicketsRefillOnePerQuarterHourUpToFive() {
		Game g = new Game();
		g.SetRecord(310, 1);
		g.SetRecord(25, 2);
		g.SetRecord(26, g.Now - 31 * 60);
		g.Run(Game.ToSelect);
		Assert.Equal(4, g.Record(25));
		Assert.Matches("text \"あと1[45]:[0-9]{2}\"", g.Dump());

		g = new Game();
		g.SetRecord(310, 1);
		g.SetRecord(25, 4);
		g.SetRecord(26, g.Now - 10 * 3600);
		g.Run(Game.ToSelect);
		Assert.Equal(5, g.Record(25));
		Assert.DoesNotContain("text \"あと", g.Dump());
	}
}
