/*
 * Drives the example game through its own text commands (Example.Do, Example.Show) and checks
 * scene objects, screen lines, the clock, the score and saved preferences. Start clears the
 * preferences file, seeds the saved scores and the random generator, then rebuilds the scene
 * through Restart; Restart alone rebuilds but keeps the preferences, so saved scores carry over.
 * The helpers share the game field and the spot counter: Shoot places and hits a target, and
 * Penalty and Match build on it. Parallel runs are disabled because the tests share the static
 * Engine state, the preferences file and the console.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene through the example's own commands.
public class GameTests {
	/// <summary>
	/// Refetched on every Restart, so it points at the Game of the scene built last.
	/// </summary>
	Game game;
	/// <summary>
	/// Each Shoot adds 3 before use, so targets stand at x = -3, 0, 3 and so on; xUnit makes a new
	/// instance per test, so each test restarts at -6.
	/// </summary>
	float spot = -6;
	
	// A first start: no saved scores, the first frame run, as the example starts.
	void Start(string savedScores = "") {
		// Deleted first, so only the scores passed in here are saved.
		File.Delete("PlayerPrefs.txt");
		PlayerPrefs.SetString("scores", savedScores);
		// A fixed seed makes the crowd, its attributes and the drawn couples the same on every
		// run.
		UnityEngine.Random.seed = 7;
		Restart();
	}
	
	void Restart() {
		Example.Build();
		Engine.Frame(1f / 60);
		game = GameObject.Find("GameManager").GetComponent<Game>();
	}
	
	void NewGame() {
		Start();
		Example.Do("click New game");
	}
	
	static Character[] Crowd() {
		Transform parent = GameObject.Find("Characters").transform;
		// Keeps child order; a child without a Character component would give a null entry.
		return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<Character>()).ToArray();
	}
	
	// Puts the target a few metres before the Duke, each shot at its own spot, so that no one stands in the way.
	void Shoot(Character target) {
		// y 1.3 is the ground height the crowd keeps in the other tests.
		target.transform.position = new Vector3(spot += 3, 1.3f, -44);
		Example.Do("aim " + target.gameObject.name);
		Example.Do("fire");
		// 0.1 s is enough for the arrow to land; the arrow test checks it is gone by then.
		Example.Do("wait 0.1");
	}
	
	// Shoots and returns the seconds that the shot took off the clock, less the time it took.
	float Penalty(Character target) {
		float before = game.GetTimer();
		Shoot(target);
		// Also takes off 3/60 s, three 60 fps frames. Example: 80 before and 75.85 after gives 80
		// - 75.85 - 0.1 - 0.05 = 4.
		return before - game.GetTimer() - 0.1f - 3f / 60;
	}
	
	// Matches the first couple in red, from a new game.
	int Match() {
		Example.Do("click New game");
		// Cloned because a matched couple's slot is later refilled with a new pair, and the test
		// must keep the shot pair.
		Character[] couple = (Character[])game.GetCouples()[0].Clone();
		Shoot(couple[0]);
		Shoot(couple[1]);
		// A match scores 1000 plus a time bonus, so any match passes 1000.
		Assert.True(game.GetScore() > 1000);
		return game.GetScore();
	}
	
	static string TopScores() {
		// Takes every screen line after the "Top Scores" label and keeps the text between its
		// first two double quotes. Example: label "90000" gives 90000. A line with no quote would
		// throw.
		return string.Join("|", Engine.screen.SkipWhile(line => !line.Contains("Top Scores")).Skip(1).Select(line => line.Split('"')[1]));
	}
	
	Character Loner() {
		Character[][] couples = game.GetCouples();
		// First throws if every character belongs to a couple.
		return Crowd().First(c => couples.All(couple => !couple.Contains(c)));
	}
	
	[Fact]
	public void MenuShowsTopScoresAndQuits() {
		Start();
		string screen = Example.Show();
		Assert.Contains("texture logo", screen);
		Assert.Contains("button \"New game\"", screen);
		Assert.Contains("button \"Quit game\"", screen);
		Assert.Contains("label \"Top Scores\"", screen);
		Assert.Contains("label \"No top score yet\"", screen);
		Example.Do("click Quit game");
		Assert.True(Engine.quit);
		// A second fresh start checks that escape also quits from the menu.
		Start();
		Example.Do("key escape");
		Assert.True(Engine.quit);
	}
	
	[Fact]
	public void NewGameDressesFortyCharactersOutsideTheCentreAndDrawsThreeCouples() {
		NewGame();
		Character[] crowd = Crowd();
		Assert.Equal(40, crowd.Select(c => c.gameObject.name).Distinct().Count());
		foreach (Character c in crowd) {
			CharacterAttr attr = c.GetAttributes();
			Assert.Equal("Char" + c.GetSeed(), c.gameObject.name);
			// The seed packs every attribute into bits: sex in bit 0, skin from bit 1, hair style
			// from 3, hair colour from 5, accessory from 8, glasses from 10, cloth colour from 12.
			// Example: sex 1 and skin 2 give 1 | 4 = 5.
			Assert.Equal(attr.seed, (int)attr.sex | (int)attr.skinColor << 1 | (int)attr.hairStyle << 3 | (int)attr.hairColor << 5
				| (int)attr.accessory << 8 | (int)attr.glasses << 10 | (int)attr.clothColor << 12);
			// Substring(4) drops the material name's first four characters.
			Assert.Equal(attr.skinColor + attr.sex.ToString(), c.renderer.material.name.Substring(4));
			Assert.Equal("hair" + attr.sex + ((int)attr.hairStyle + 1), c.transform.FindChild("hair").renderer.material.name);
			Assert.Equal("clothes" + attr.sex, c.transform.FindChild("clothes").renderer.material.name);
			Assert.Equal(attr.accessory != CharAccessory.None, c.transform.FindChild("accessory") != null);
			Assert.Equal(attr.glasses != CharGlasses.None, c.transform.FindChild("glasses") != null);
			Vector3 pos = c.transform.position;
			// No one may start inside the square from -23 to 24 on both x and z.
			Assert.False(pos.x > -23 && pos.x < 24 && pos.z > -23 && pos.z < 24);
		}
		Character[][] couples = game.GetCouples();
		// Three couples of two give six distinct chosen characters.
		Assert.Equal(6, couples.SelectMany(couple => couple).Distinct().Count(c => c != null && c.chosen));
		Assert.Equal(90, game.GetTimer(), 0.1f);
		Assert.True(GameObject.Find("Duke").GetComponent<DukeActions>().canControl);
		Assert.True(GameObject.Find("Duke").GetComponent<MouseLook>().enabled);
	}
	
	[Fact]
	public void CrowdWalksAndTurnsOnTheGround() {
		NewGame();
		Character[] crowd = Crowd();
		Vector3[] before = crowd.Select(c => c.transform.position).ToArray();
		float[] headings = crowd.Select(c => c.transform.rotation.eulerAngles.y).ToArray();
		// Each turn, the degrees turned one way without a stop, takes the short way round.
		float[] last = (float[])headings.Clone(), turn = new float[crowd.Length];
		// 480 frames of 0.0167 s come to about 8 seconds.
		for (int frame = 0; frame < 480; frame++) {
			Example.Do("wait 0.0167");
			for (int i = 0; i < crowd.Length; i++) {
				float heading = crowd[i].transform.rotation.eulerAngles.y, step = Mathf.DeltaAngle(last[i], heading);
				turn[i] = step * turn[i] > 0 ? turn[i] + step : step;
				Assert.InRange(turn[i], -180.5f, 180.5f);
				last[i] = heading;
			}
		}
		Assert.True(crowd.Count(c => (c.transform.position - before[System.Array.IndexOf(crowd, c)]).magnitude > 4) > 20);
		// Compares raw Euler angles, so headings that cross 0 and 360 also count as turned.
		Assert.True(crowd.Count(c => System.Math.Abs(c.transform.rotation.eulerAngles.y - headings[System.Array.IndexOf(crowd, c)]) > 1) > 20);
		Assert.All(crowd, c => Assert.Equal(1.3f, c.transform.position.y, 0.001f));
	}
	
	[Fact]
	public void ShotArrowCarriesTheWheelsColourSoundsAndExplodes() {
		NewGame();
		Renderer tip = GameObject.Find("DukeArrowTip").renderer;
		// Each step is a scroll direction, then the RGB the tip must show. Starting from red, down
		// goes red to green to blue to red, and up goes back, so the loop ends on green.
		foreach (string step in new[] { "down 0 1 0", "down 0 0 1", "down 1 0 0", "up 0 0 1", "up 0 1 0" }) {
			string[] rgb = step.Split(' ');
			Example.Do("scroll " + rgb[0]);
			Assert.Equal(new Color(float.Parse(rgb[1]), float.Parse(rgb[2]), float.Parse(rgb[3])), tip.material.color);
		}
		StringWriter console = new StringWriter();
		System.Console.SetOut(console);
		Character target = Loner();
		target.transform.position = new Vector3(0, 1.3f, -40);
		Example.Do("aim " + target.gameObject.name);
		Example.Do("fire");
		System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.Matches("sound arrow[123]", console.ToString());
		GameObject arrow = GameObject.Find("arrow(Clone)");
		Assert.Equal(new Color(0, 1, 0), arrow.transform.GetChild(0).particleSystem.startColor);
		Example.Do("wait 0.1");
		Assert.True(arrow == null);
		GameObject explosion = GameObject.Find("explosion(Clone)");
		Assert.Equal(new Color(0, 1, 0), explosion.particleSystem.startColor);
		Assert.True((explosion.transform.position - target.transform.position).magnitude < 1.5f);
		Example.Do("wait 1");
		Assert.Null(GameObject.Find("explosion(Clone)"));
	}
	
	[Fact]
	public void BothPartnersInOneColourMatchScoreAndMakeRoomForANewCouple() {
		NewGame();
		Character[] couple = (Character[])game.GetCouples()[1].Clone();
		Shoot(couple[0]);
		Assert.True(couple[0].isMatched);
		// Index 0 is red, the colour a new game starts on.
		Assert.Equal(0, couple[0].loveColorIndex);
		Material icon = couple[0].transform.FindChild("icon").renderer.material;
		Assert.Equal("iconShot", icon.mainTexture.name);
		Assert.Equal(new Color(1, 0, 0), icon.color);
		Assert.Contains("texture heartShot (x:0.00, y:140.00", Example.Show());
		
		float timer = game.GetTimer();
		Shoot(couple[1]);
		Assert.Contains("label \"30 - Matched !\"", Example.Show());
		// A match scores 1000 plus 100 per second left; the range allows for up to 0.2 s of the
		// shot.
		Assert.InRange(game.GetScore(), 1000 + 100 * (timer - 0.2f), 1000 + 100 * timer);
		Assert.InRange(game.GetTimer(), timer + 29.8f, timer + 30);
		// The crowd grows to 44 at the match and drops by the two partners once they fade away.
		Assert.Equal(44, Crowd().Length);
		Assert.Equal("iconMatched", couple[0].transform.FindChild("icon").renderer.material.mainTexture.name);
		Example.Do("wait 2.5");
		// Halfway through fading at 2.5 s, and gone by 5.1 s.
		Assert.Equal(0.5f, couple[1].renderer.material.color.a, 0.05f);
		Example.Do("wait 2.6");
		Assert.True(couple[0] == null && couple[1] == null);
		Assert.Equal(42, Crowd().Length);
		Assert.True(game.GetCouples()[1][0] != null && game.GetCouples()[1][1] != null);
		Assert.Contains("texture heartCouple (x:80.00, y:182.00", Example.Show());
	}
	
	[Fact]
	public void WrongCharacterOrColourCostsFourSeconds() {
		NewGame();
		Character[][] couples = game.GetCouples();
		Assert.Equal(4, Penalty(Loner()), 0.05f);
		Assert.Contains("label \"-4 - Wrong character !\"", Example.Show());
		Shoot(couples[0][0]);
		Example.Do("scroll down");
		// The wheel is now green, while the couple's first partner was marked in red.
		Assert.Equal(4, Penalty(couples[0][1]), 0.05f);
		Assert.False(couples[0][1].isMatched);
		Example.Do("scroll up");
		// Back on red, shooting a partner of another couple while couple 0 waits for its second
		// also costs 4 s.
		Assert.Equal(4, Penalty(couples[2][1]), 0.05f);
		Assert.False(couples[2][1].isMatched);
		Assert.Contains("label \"-4 - Wrong color !\"", Example.Show());
	}
	
	[Fact]
	public void IconOverAShotCharacterTurnsEachFrame() {
		NewGame();
		Character partner = game.GetCouples()[0][0];
		Shoot(partner);
		Transform icon = partner.transform.FindChild("icon");
		// However its character walks and turns, each frame turns it to face the camera.
		for (int i = 0; i < 3; i++) {
			Quaternion before = icon.localRotation;
			partner.transform.Rotate(0, 100, 0);
			partner.transform.position = new Vector3(10 * i - 10, 1.3f, -30);
			Example.Do("wait 0.0167");
			Assert.NotEqual(before, icon.localRotation);
			Vector3 d = GameObject.Find("Main Camera").transform.position - icon.position;
			// The icon's yaw must be within 2 degrees of the direction to the camera.
			Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, icon.rotation.eulerAngles.y), -2, 2);
		}
	}
	
	[Fact]
	public void HudShowsGaugeClockScorePortraitsAndFadingMessages() {
		NewGame();
		Character[] couple = game.GetCouples()[0];
		Shoot(Loner());
		Shoot(couple[0]);
		Example.Do("scroll down");
		Shoot(couple[1]);
		string[] screen = Example.Show().Split('\n');
		Assert.StartsWith("texture gaugeFrame", screen[0]);
		// A height of -243 is a full gauge; one jump of 2 s leaves -81, a third.
		Assert.StartsWith("texture gaugeFill (x:948.00, y:763.00, width:76.00, height:-243.00)", screen[1]);
		Assert.Matches("^label \"1 : [0-5][0-9]\"", screen[2]);
		Assert.StartsWith("label \"-4 - Wrong color !\" (x:312.00, y:50.00", screen[5]);
		Assert.StartsWith("label \"-4 - Wrong character !\" (x:312.00, y:70.00", screen[7]);
		// The last number of a label line is compared; the older message has the lower value.
		Assert.True(float.Parse(screen[7].Split(' ')[^1].TrimEnd(')')) < float.Parse(screen[5].Split(' ')[^1].TrimEnd(')')));
		Assert.Contains("label \"00000000\"", screen[9]);
		CharacterAttr attr = couple[0].GetAttributes();
		// Portrait layers all share x 0, y 10 and width 80.
		string[] layers = screen.Where(line => line.Contains("(x:0.00, y:10.00, width:80.00")).ToArray();
		Assert.StartsWith("texture skin" + attr.skinColor + attr.sex, layers[0]);
		Assert.EndsWith(couple[0].transform.FindChild("clothes").renderer.material.color.ToString(), layers[1]);
		Assert.Contains("texture hair" + attr.sex + ((int)attr.hairStyle + 1) + " (x:0.00, y:10.00, width:80.00, height:99.00) "
			+ couple[0].transform.FindChild("hair").renderer.material.color, layers);
		// One white-tinted skin portrait for each of the six chosen characters.
		Assert.Equal(6, Engine.screen.Count(line => line.Contains("width:80.00, height:99.00) RGBA(1.000, 1.000, 1.000, 1.000)") && line.Contains("texture skin")));
		Assert.StartsWith("texture cursor", Engine.screen.Last());
		Example.Do("wait 3");
		Assert.DoesNotContain("Wrong", Example.Show());
	}
	
	[Fact]
	public void JetpackLiftsWhileTheGaugeLastsAndRefills() {
		NewGame();
		Transform duke = GameObject.Find("Duke").transform;
		Example.Do("jump 2");
		Assert.Equal(9.5f, duke.position.y, 0.1f);
		Assert.Contains("texture gaugeFill (x:948.00, y:763.00, width:76.00, height:-81.00)", Example.Show());
		Example.Do("jump 2");
		Assert.Equal(13.5f, duke.position.y, 0.1f);
		Example.Do("wait 5");
		// The Duke is back on the ground at y 1.5 once the gauge runs out.
		Assert.Equal(1.5f, duke.position.y);
		Assert.Contains("height:-243.00", Example.Show());
		Assert.All(Crowd(), c => Assert.Equal(1.3f, c.transform.position.y, 0.001f));
	}
	
	[Fact]
	public void EscapePausesControlsCrowdAndClockThenResumes() {
		NewGame();
		Example.Do("wait 5");
		Example.Do("key escape");
		Assert.Contains("button \"New game\"", Example.Show());
		float timer = game.GetTimer();
		string crowd = string.Join(" ", Crowd().Select(c => c.transform.position));
		Transform duke = GameObject.Find("Duke").transform;
		Example.Do("aim " + Loner().gameObject.name);
		Example.Do("fire");
		// While paused, aim, fire and jump change nothing, which the asserts below check.
		Example.Do("jump 1");
		Example.Do("wait 2");
		Assert.Equal(timer, game.GetTimer());
		Assert.Equal(crowd, string.Join(" ", Crowd().Select(c => c.transform.position)));
		Assert.Equal(Quaternion.identity, duke.rotation);
		Assert.Equal(1.5f, duke.position.y);
		Assert.Null(GameObject.Find("arrow(Clone)"));
		Example.Do("key escape");
		Assert.DoesNotContain("button", Example.Show());
		Assert.Equal(timer, game.GetTimer());
		Example.Do("wait 1");
		Assert.Equal(timer - 1, game.GetTimer(), 0.05f);
		Assert.NotEqual(crowd, string.Join(" ", Crowd().Select(c => c.transform.position)));
	}
	
	[Fact]
	public void GameOverSavesTheScoreInOrderAndTheNextStartShowsIt() {
		Start("90000|500");
		int score = Match();
		// 130 s is longer than the 90 s clock plus a 30 s match bonus, so the game is over.
		Example.Do("wait 130");
		Assert.Equal("90000|" + score + "|500", TopScores());
		Example.Do("click New game");
		// A new game left to time out keeps the saved list as it was.
		Example.Do("wait 91");
		Assert.Equal("90000|" + score + "|500", PlayerPrefs.GetString("scores"));
		
		Start("90000|80000|70000|60000|50000");
		score = Match();
		Example.Do("wait 130");
		// Six scores are kept, so the new score joins five saved ones in the last place.
		Assert.Equal("90000|80000|70000|60000|50000|" + score, TopScores());
		Match();
		Example.Do("wait 130");
		// Rebuilding reads the list back from the preferences, which the second game left as they
		// were.
		Restart();
		Assert.Equal("90000|80000|70000|60000|50000|" + score, TopScores());
	}
}
