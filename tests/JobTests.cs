/*
 * Plays the game's scene through scripted text commands and checks the resulting UI text,
 * visibility, saved PlayerPrefs values and console output. xUnit builds a new instance for each
 * test, so the constructor's redirected console, empty temporary prefs file, built scene and first
 * frame give each test a freshly started game with no saved progress. Helpers look objects up by
 * name in Engine.objects, read money back from its saved string, and count printed lines to check
 * ads and links. Relaunch sends the quit message, backdates the saved last time and rebuilds the
 * scene, which is how restarts and time away are exercised.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays the start's scene through its commands, on fresh PlayerPrefs. The stand-in engine
// is static, so all tests sit in this one class and run one at a time.
public class JobTests
{
	// 288 px up from above the line: 3 world units, one turn.
	const string Throw = "swipe 270 400 270 688";

	/// <summary>
	/// Collects everything written to the console since construction, start-up lines included,
	/// which Count searches.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		// Must come before BuildScene, or the banner line printed at start-up would be missed by
		// the first test's count.
		Console.SetOut(output);
		// A fresh temporary file per test keeps money, levels and the tutorial count from leaking
		// between tests.
		PlayerPrefs.Open(Path.GetTempFileName());
		Program.BuildScene();
		Engine.Frame();
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Run(command);
		}
	}

	static void Relaunch(int secondsAway = 0)
	{
		// The quit message goes first so SetAway's backdated time replaces anything quit handling
		// writes to lastTime.
		Engine.Send("OnApplicationQuit");
		SetAway(secondsAway);
		Program.BuildScene();
		Engine.Frame();
	}

	static void SetAway(int seconds)
	{
		// Saved as DateTime.ToBinary text in invariant culture; with 20 seconds the next start
		// reads a last time 20 s in the past.
		PlayerPrefs.SetString("lastTime", DateTime.Now.AddSeconds(-seconds).ToBinary().ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Yields null when no object has the name, so Text and Shown fail on removed objects and only
	/// Find can assert absence.
	/// </summary>
	static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

	static string Text(string name) => Find(name).GetComponent<Text>().text;

	static bool Shown(string name) => Find(name).activeInHierarchy;

	static Knife KnifeOf(int id) => Find("knife" + id).GetComponent<Knife>();

	static double Money => double.Parse(PlayerPrefs.GetString("money"), CultureInfo.InvariantCulture);

	/// <summary>
	/// The argument is a regular expression, so characters such as ? must be escaped, as the rate
	/// test does.
	/// </summary>
	int Count(string printed) => Regex.Matches(output.ToString(), printed).Count;

	[Fact]
	public void StartFillsTheShopAndShowsMoneyBannerAndTutorial()
	{
		Assert.False(Application.quitRequested);
		Assert.Equal("Upgrade", Text("upgradeLabel0"));
		Assert.Equal("Lvl 1", Text("levelTxt0"));
		Assert.Same(KnifeOf(0), TouchManager.instance.activeKnife);
		Assert.True(Shown("knife0"));
		Assert.Equal("Buy", Text("upgradeLabel1"));
		Assert.Equal("160", Text("costForUpgradeTxt1"));
		Assert.Equal("0", Text("currnetMoneyTxt"));
		Assert.Equal(1, Count("banner shown at the bottom"));
		Assert.True(Shown("tutorial"));
		// The tutorial shows on the first two launches and is hidden from the third on.
		Relaunch();
		Assert.True(Shown("tutorial"));
		Relaunch();
		Assert.False(Shown("tutorial"));
	}

	[Fact]
	public void UpwardSwipeThrowsAndUprightLandingEarnsWhileMissesFillTheBar()
	{
		Run(Throw);
		Assert.True(KnifeOf(0).rotating);
		Assert.False(Shown("tutorial"));
		Run("wait 1");
		Assert.Equal("1", Text("currnetMoneyTxt"));
		Assert.Equal("+1", Find("earningAnimText0").GetComponent<TextMeshPro>().text);
		// A 100 px swipe is a miss; each miss adds 0.2 to the bar, so one miss fills 0.2 and the
		// fifth brings the tutorial back.
		Run("swipe 270 400 270 500", "wait 1");
		Assert.Equal("1", Text("unsuccessfulFlipText"));
		Assert.Equal(0.2f, Find("unsuccessfulFlipImage").GetComponent<Image>().fillAmount);
		for (int i = 0; i < 4; i++)
		{
			Run("swipe 270 400 270 500", "wait 1");
		}
		Assert.True(Shown("tutorial"));
		// Misses earn nothing, so money is still the single coin from the upright landing.
		Assert.Equal(1, Money);
		// A downward swipe throws nothing.
		Run("swipe 270 688 270 400");
		Assert.False(KnifeOf(0).rotating);
	}

	[Fact]
	public void GuideDotsFollowTheDragAndNothingIsTakenBelowTheLine()
	{
		Input.mousePosition = new Vector3(270f, 400f, 0f);
		Input.down = Input.held = true;
		Engine.Frame();
		Input.down = false;
		Input.mousePosition = new Vector3(270f, 688f, 0f);
		Engine.Frame();
		// From world y -0.83, 3 units up: the fourth dot four ninths along.
		Assert.Equal(0.5f, TouchManager.instance.middlePoints[3].position.y, 3);
		Input.held = false;
		Input.up = true;
		Input.mousePosition = new Vector3(270f, 300f, 0f);
		Engine.Frame();
		Input.up = false;
		Assert.False(KnifeOf(0).rotating);
		// On release the dots are moved to y 100.
		Assert.Equal(100f, TouchManager.instance.middlePoints[3].position.y);
		// A short swipe that starts and ends below the line throws nothing either.
		Run("swipe 270 300 270 310");
		Assert.False(KnifeOf(0).rotating);
		// A press below the line starts no throw, even when released above it.
		Run("swipe 270 300 270 688");
		Assert.False(KnifeOf(0).rotating);
	}

	[Fact]
	public void BuyingPaysAndSelectsTheKnifeAndIds3And5OfferTheRatePrompt()
	{
		GameManager.instance.collectMoney(11000);
		Run("click Upgrade1");
		// Buying knife 1 costs its buy value: 11000 - 160 = 10840.
		Assert.Equal(10840, Money);
		Assert.Equal("Upgrade", Text("upgradeLabel1"));
		Assert.Equal("Lvl 1", Text("levelTxt1"));
		Assert.Same(KnifeOf(1), TouchManager.instance.activeKnife);
		Assert.False(Shown("knife0"));
		Assert.False(Shown("RateUsPanel"));
		// Buying knife 3 opens the rate prompt, which buying knife 1 did not.
		Run("click Upgrade3");
		Assert.True(Shown("RateUsPanel"));
	}

	[Fact]
	public void UpgradeChangesTheRowAndShortMoneyGreysAndRefusesIt()
	{
		GameManager.instance.collectMoney(100);
		Run("wait 1");
		KnifeGridItem row = GameManager.instance.knifeGridItems[1];
		// Level 0 pays the buy value (160), not the upgrade value (80).
		Assert.Equal(row.disableColor, row.upgradeImage.color);
		Run("click Upgrade1");
		Assert.Equal("Buy", Text("upgradeLabel1"));
		Assert.Equal(100, Money);
		Run("click Upgrade0");
		Assert.Equal("Lvl 2", Text("levelTxt0"));
		Assert.Equal("2", Text("damageTxt0"));
		Assert.Equal("16", Text("costForUpgradeTxt0"));
		// Upgrading knife 0 from level 1 costs 13 (100 → 87) and the next upgrade is priced 16.
		Assert.Equal(87, Money);
		Assert.Equal(row.upgradeColor, GameManager.instance.knifeGridItems[0].upgradeImage.color);
	}

	[Fact]
	public void SelectingAnOwnedKnifeHidesTheOneBefore()
	{
		// Selecting a knife not yet bought leaves knife 0 active.
		Run("click SelectKnife1");
		Assert.Same(KnifeOf(0), TouchManager.instance.activeKnife);
		GameManager.instance.collectMoney(160);
		Run("click Upgrade1", "click SelectKnife0");
		Assert.Same(KnifeOf(0), TouchManager.instance.activeKnife);
		Assert.True(Shown("knife0"));
		Assert.False(Shown("knife1"));
		Assert.Equal(0, GameManager.instance.LastActiveKnifeID);
	}

	[Fact]
	public void AutoFlipPaysMovesTheKnifeAndEarnsByItself()
	{
		GameManager.instance.collectMoney(100);
		// Unlocking auto flip costs 100, takes the knife off touch control and parks it at a saved
		// x between 0.75 and 2.32 from the centre.
		Run("click UnlockAutoFlip0");
		Assert.Equal(0, Money);
		Assert.Equal("AUTO FLIPPING", Text("autoFlipTxt0"));
		Assert.Null(TouchManager.instance.activeKnife);
		float x = PlayerPrefs.GetFloat("knifeIdleX0");
		Assert.InRange(Math.Abs(x), 0.75f, 2.32f);
		// The first flip starts after 0.25 s, then one every 2 s, each 0.9 s long.
		Run("wait 4.5", Throw);
		// Flips starting at 0.25 and 2.25 s land by 1.15 and 3.15 s; the one starting at 4.25 s
		// lands after 4.5 s, so two coins.
		Assert.Equal(2, Money);
		Assert.Equal(x, KnifeOf(0).transform.position.x);
		Assert.False(KnifeOf(0).isActiveKnife);
	}

	[Fact]
	public void RewardedVideoUpgradesAnOwnedKnifeForFree()
	{
		Assert.False(Shown("ShowVideo0"));
		// The video button appears after a second, and only on an owned knife.
		Run("wait 1");
		Assert.True(Shown("ShowVideo0"));
		Assert.False(Shown("ShowVideo1"));
		Run("click ShowVideo0");
		Assert.Equal("Lvl 2", Text("levelTxt0"));
		Assert.Equal(0, Money);
		Assert.False(Shown("ShowVideo0"));
		// Once used, the button stays hidden for at least two more seconds.
		Run("wait 2");
		Assert.False(Shown("ShowVideo0"));
	}

	[Fact]
	public void BoostersRunDownDoubleEarningsAndOnlyOneRuns()
	{
		Run("click Booster0");
		Assert.Equal(1, Count("interstitial shown"));
		// Booster 0 runs 30 s, so one second later its fill is 29/30.
		Assert.Equal(30f, BoosterManager.instance.remainingTimeForBooster);
		Run("wait 1");
		Assert.Equal(29f / 30f, BoosterManager.instance.timerFor60Seconds.fillAmount, 3);
		Run(Throw, "wait 1", "click Booster1");
		// A throw during the booster earns 2 instead of 1, and Booster1 clicked while one runs
		// starts no video.
		Assert.Equal(2, Money);
		Assert.Equal(0, Count("rewarded video shown"));
		Run("wait 29");
		Assert.Equal(0f, BoosterManager.instance.timerFor600Seconds.fillAmount);
		Run("click Booster1");
		// Booster 1 runs 120 s once the first has run out.
		Assert.Equal(120f, BoosterManager.instance.remainingTimeForBooster);
	}

	[Fact]
	public void TimeAwayWithAnAutoFlipKnifeGivesTheIdleReward()
	{
		GameManager.instance.collectMoney(100);
		Run("click UnlockAutoFlip0", "pause");
		SetAway(20);
		Run("resume");
		Assert.True(Shown("rewardPanel"));
		Assert.False(UImanager.instance.collectButton.interactable);
		Run("wait 3");
		// Twenty seconds away with knife 0 auto flipping yields 10, and Collectx2 pays double
		// that.
		Assert.Equal("10", Text("rewardText"));
		double before = Money;
		Run("click Collect");
		Assert.Equal(before + 10, Money);
		Assert.False(Shown("rewardPanel"));

		Relaunch(20);
		Run("wait 3");
		before = Money;
		Run("click Collectx2");
		Assert.Equal(before + 20, Money);

		Run("click Booster1");
		// Starting a booster opens no reward panel, while time away afterwards still does.
		Assert.False(Shown("rewardPanel"));
		Run("pause");
		SetAway(20);
		Run("resume");
		Assert.True(Shown("rewardPanel"));
	}

	[Fact]
	public void RatePromptAtMostOnceASessionLaterAsksAgainYesNever()
	{
		RateUs.instance.showRateUs();
		Assert.True(Shown("androidPopUp"));
		// Later hides the prompt for the rest of the session; after a restart it asks again.
		Run("click RateLater");
		Assert.False(Shown("RateUsPanel"));
		RateUs.instance.showRateUs();
		Assert.False(Shown("RateUsPanel"));
		Relaunch();
		RateUs.instance.showRateUs();
		// Yes opens the store page once, and from then on the prompt stays hidden across restarts.
		Run("click RateYes");
		Assert.Equal(1, Count("OpenURL https://play.google.com/store/apps/details\\?id=com.example.flipper"));
		Relaunch();
		RateUs.instance.showRateUs();
		Assert.False(Shown("RateUsPanel"));
	}

	[Fact]
	public void InterstitialFollowsAThrowOnceTheDelayAllows()
	{
		Run("wait 28", Throw, "wait 1");
		// A throw landing near 29 s shows no interstitial; by 32 s one has shown, and the second
		// throw adds none.
		Assert.Equal(0, Count("interstitial shown"));
		Run("wait 1", Throw, "wait 1", Throw, "wait 1");
		Assert.Equal(1, Count("interstitial shown"));
		// After 44 more seconds the next landed throw shows the second interstitial.
		Run("wait 44", Throw, "wait 1");
		Assert.Equal(2, Count("interstitial shown"));
		Run("click TestHeyzap");
		Assert.Equal(1, Count("test suite shown"));
	}

	[Fact]
	public void AnotherIdentifierDestroysTheScriptsAndQuits()
	{
		Program.BuildScene();
		// Changing the identifier after building but before the first frame makes the start check
		// fail.
		Application.identifier = "com.other.app";
		Engine.Frame();
		Assert.True(Application.quitRequested);
		Assert.Null(Find("Scripts"));
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		GameManager.instance.collectMoney(1000);
		Run("click Upgrade1", "click Upgrade1", "click UnlockAutoFlip0");
		RateUs.instance.showRateUs();
		Run("click RateNo", "wait 1");
		float x = KnifeOf(0).transform.position.x;
		Relaunch();
		Run("wait 1");
		// 1000 - 160 buy - 100 upgrade - 100 auto flip = 640.
		Assert.Equal(640, Money);
		Assert.Equal("Lvl 2", Text("levelTxt1"));
		Assert.Equal("AUTO FLIPPING", Text("autoFlipTxt0"));
		// The auto-flip knife restarts from the saved idle x.
		Assert.Equal(x, KnifeOf(0).knifeStartPos.x);
		Assert.Same(KnifeOf(1), TouchManager.instance.activeKnife);
		// Two launches leave the tutorial count at 2.
		Assert.Equal(2, PlayerPrefs.GetInt("tutoCOunt"));
		RateUs.instance.showRateUs();
		Assert.False(Shown("RateUsPanel"));
	}

	[Fact]
	public void AmountsAndKnifeValues()
	{
		KnifeDataManager knives = KnifeDataManager.instance;
		// Amounts are cut, not rounded: 999.9 gives 999 and 999999 gives 999.99K.
		Assert.Equal("999", knives.getString(999.9));
		Assert.Equal("1.15K", knives.getString(1150));
		Assert.Equal("999.99K", knives.getString(999999));
		Assert.Equal("2.25M", knives.getString(2250000));
		Assert.Equal("3T", knives.getString(3e12));
		Assert.Equal(0, knives.getKnifeData(1).Level);
		Assert.True(knives.getKnifeData(2).BuyValue > knives.getKnifeData(1).BuyValue);
		Assert.True(knives.getKnifeDamage(1, 2) > knives.getKnifeDamage(1, 1));
	}

	[Fact]
	public void Benchmark03SpawnsYellowLabels()
	{
		// Benchmark 0 spawns twelve yellow TextMeshPro labels reading "@".
		Program.BuildBenchmark(0);
		Engine.Frame();
		TextMeshPro[] labels = Engine.objects.Select(o => o.GetComponent<TextMeshPro>()).Where(t => t != null).ToArray();
		Assert.Equal(12, labels.Length);
		Assert.All(labels, t => Assert.Equal(("@", new Color(1f, 1f, 0f)), (t.text, t.color)));
		Program.BuildBenchmark(1);
		Engine.Frame();
		TextMesh[] meshes = Engine.objects.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
		Assert.Equal(12, meshes.Length);
		// Benchmark 1 gives each TextMesh a renderer sharing its font's material.
		Assert.All(meshes, t => Assert.Same(t.font.material, t.GetComponent<Renderer>().sharedMaterial));
	}
}
