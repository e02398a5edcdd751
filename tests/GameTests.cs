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
}
