using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene through the example's own commands.
public class GameTests {
	Game game;
	float spot = -6;
	
	// A first start: no saved scores, the first frame run, as the example starts.
	void Start(string savedScores = "") {
		File.Delete("PlayerPrefs.txt");
		PlayerPrefs.SetString("scores", savedScores);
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
		return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<Character>()).ToArray();
	}
	
	// Puts the target a few metres before the Duke, each shot at its own spot, so that no one stands in the way.
	void Shoot(Character target) {
		target.transform.position = new Vector3(spot += 3, 1.3f, -44);
		Example.Do("aim " + target.gameObject.name);
		Example.Do("fire");
		Example.Do("wait 0.1");
	}
	
	// Shoots and returns the seconds that the shot took off the clock, less the time it took.
	float Penalty(Character target) {
		float before = game.GetTimer();
		Shoot(target);
		return before - game.GetTimer() - 0.1f - 3f / 60;
	}
	
	Character Loner() {
		Character[][] couples = game.GetCouples();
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
			Assert.Equal(attr.seed, (int)attr.sex | (int)attr.skinColor << 1 | (int)attr.hairStyle << 3 | (int)attr.hairColor << 5
				| (int)attr.accessory << 8 | (int)attr.glasses << 10 | (int)attr.clothColor << 12);
			Assert.Equal(attr.skinColor + attr.sex.ToString(), c.renderer.material.name.Substring(4));
			Assert.Equal("hair" + attr.sex + ((int)attr.hairStyle + 1), c.transform.FindChild("hair").renderer.material.name);
			Assert.Equal("clothes" + attr.sex, c.transform.FindChild("clothes").renderer.material.name);
			Assert.Equal(attr.accessory != CharAccessory.None, c.transform.FindChild("accessory") != null);
			Assert.Equal(attr.glasses != CharGlasses.None, c.transform.FindChild("glasses") != null);
			Vector3 pos = c.transform.position;
			Assert.False(pos.x > -23 && pos.x < 24 && pos.z > -23 && pos.z < 24);
		}
		Character[][] couples = game.GetCouples();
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
		Example.Do("wait 8");
		Assert.True(crowd.Count(c => (c.transform.position - before[System.Array.IndexOf(crowd, c)]).magnitude > 4) > 20);
		Assert.True(crowd.Count(c => System.Math.Abs(c.transform.rotation.eulerAngles.y - headings[System.Array.IndexOf(crowd, c)]) > 1) > 20);
		Assert.All(crowd, c => Assert.Equal(1.3f, c.transform.position.y, 0.001f));
	}
	
	[Fact]
	public void ShotArrowCarriesTheWheelsColourSoundsAndExplodes() {
		NewGame();
		Renderer tip = GameObject.Find("DukeArrowTip").renderer;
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
		Assert.Equal(0, couple[0].loveColorIndex);
		Material icon = couple[0].transform.FindChild("icon").renderer.material;
		Assert.Equal("iconShot", icon.mainTexture.name);
		Assert.Equal(new Color(1, 0, 0), icon.color);
		Assert.Contains("texture heartShot (x:0.00, y:140.00", Example.Show());
		
		float timer = game.GetTimer();
		Shoot(couple[1]);
		Assert.Contains("label \"30 - Matched !\"", Example.Show());
		Assert.InRange(game.GetScore(), 1000 + 100 * (timer - 0.2f), 1000 + 100 * timer);
		Assert.InRange(game.GetTimer(), timer + 29.8f, timer + 30);
		Assert.Equal(44, Crowd().Length);
		Assert.Equal("iconMatched", couple[0].transform.FindChild("icon").renderer.material.mainTexture.name);
		Example.Do("wait 2.5");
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
		Assert.Equal(4, Penalty(couples[0][1]), 0.05f);
		Assert.False(couples[0][1].isMatched);
		Example.Do("scroll up");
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
		for (int i = 0; i < 3; i++) {
			Quaternion before = icon.localRotation;
			Example.Do("wait 0.01");
			Assert.NotEqual(before, icon.localRotation);
		}
	}
}
