/*
 * Runs a timed round of matching couples. Start caches the player's components and loads saved
 * scores, and play begins only through StartGame. InitGame clears the crowd, spawns 40 characters,
 * fills three couple slots, starts a 90-second timer and hands control to the player. Update
 * handles Escape for pause or quit, refills empty slots, counts the timer down, and on expiry
 * saves a top-six score list and ends the round. Arrows report hits to manageCharacterShot, which
 * checks the shot color against the couples and adjusts the timer and score.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour {
	
	protected int numChars = 40;
	/// <summary>
	/// Each slot holds a pair. A null first member marks the slot as empty, and the shot handling
	/// and MakeCouples both test only that member.
	/// </summary>
	protected Character[][] couples;
	protected int maxCouples = 3;
	protected int numCouples;
	
	protected CharacterFactory charFactory;
	protected Transform charParent;
	
	protected bool paused = true;
	
	protected Transform heroTransform;
	protected CharacterMotor hero;
	protected DukeActions heroActions;
	protected MouseLook heroLook;
	
	protected List<string> scores;
	
	protected int score;
	
	protected float timer;
	protected float startGameTime = 90;
	public Texture[] texIcons = new Texture[2];
	
	protected bool gameover;
	
	protected Vector3 startPos = new Vector3( 0, 1.5f, -49 );
	
	protected bool started;
	public GameObject popupIcon;
	
	protected MouseLook camLook;
	
	private TimerMessages timerMsg;
	
	protected Color[] loveColors = new Color[] {
			new Color(1f, 0f, 0f, 1),
			new Color(0f, 1f, 0f, 1),
			new Color(0f, 0f, 1f, 1),
	};
	
	// Use this for initialization
	void Start () {
		charParent = GameObject.Find("Characters").transform;
		hero = GameObject.Find("Duke").GetComponent<CharacterMotor>();
		heroTransform = GameObject.Find("Duke").transform;
		heroActions = GameObject.Find("Duke").GetComponent<DukeActions>();
		heroLook = GameObject.Find("Duke").GetComponent<MouseLook>();
		camLook = GameObject.Find("Duke").transform.FindChild("Main Camera").gameObject.GetComponent<MouseLook>();
		
		togglePlayerControls(false);
		
		// This is static, so every spawned arrow reports hits to this instance.
		Arrow.game = this;
		
		IconRotate.camTrans = GameObject.Find("Main Camera").transform;
		
		
		timerMsg = GameObject.Find("Duke").transform.FindChild("Main Camera").gameObject.GetComponent<TimerMessages>();
		
		couples = new Character[maxCouples][];
		for (int i = 0; i < maxCouples; i++) {
			couples[i] = new Character[2];
			couples[i][0] = null;
			couples[i][1] = null;
		}
		
		scores = new List<string>();
		
		// Scores are stored as one "|"-joined string. A missing key gives an empty string, which
		// the length check skips. "|"[0] is the char '|'.
		string available = PlayerPrefs.GetString("scores");
		if (available.Length > 0) {
			string[] aScores = PlayerPrefs.GetString("scores").Split("|"[0]);
			
			for (int i = 0; i < aScores.Length; i++) {
				scores.Add(aScores[i]);
			}
		}
	}
	
	protected void ResetGame() {
		// RESET CHARACTERS
		charParent = GameObject.Find("Characters").transform;
		while (charParent.childCount > 0) {
			Transform c = charParent.GetChild(0);
			// Destroy only takes effect later in the frame. Unparenting first lets childCount
			// drop, so the loop ends.
			c.parent = null;
			Destroy(c.gameObject);
		}
		charParent.DetachChildren();
		
		
		ResetPlayerPosition();
	}
	
	protected void InitGame() {
		ResetGame();
		
		charFactory = GameObject.Find("CharacterFactory").GetComponent<CharacterFactory>();;
		
		CreateCharacter(this.numChars);
		
		ResetCouples();
		MakeCouples(3);
		
		paused = false;
		
		timer = startGameTime;
		
		togglePlayerControls(true);
		Character.paused = false;
		started = true;
		gameover = false;
		
		score = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (gameover) {
			return;
		}
		
		if (paused) {
			// Before the first round, Escape quits. After that, it resumes play.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				if (started) {
					SetPaused(false);
				} else {
					Application.Quit();
				}
			}
		} else {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				SetPaused(true);
				return;
			}
			
			// This refills only slots whose first member is null, such as after ResetCouples.
			MakeCouples(1);
			timer -= Time.deltaTime;
			if (timer <= 0) {
				if (score > 0) {
					bool scoreAdded = false;
					// Inserts before the first lower score to keep the list descending, dropping
					// what falls past 6. A score lower than all the others is appended only while
					// fewer than 6 are stored.
					for (int i = 0; i < scores.Count; i++) {
						if (score > int.Parse(scores[i])) {
							scores.Insert(i, score.ToString());
							scoreAdded = true;
							break;
						}
					}
					if (!scoreAdded && scores.Count < 6) {
						scores.Add(score.ToString());
					}
					if (scores.Count > 6) {
						scores.RemoveRange(6, scores.Count - 6);
					}
					
					PlayerPrefs.SetString("scores", string.Join("|", scores.ToArray()));
				}
				// Clamping the timer keeps GetTimer from reporting a negative value after the
				// round ends.
				timer = 0;
			
				gameover = true;
				SetPaused(true);
			}
		}
	}
	
	public void SetPaused(bool pPause) {
		paused = pPause;
		togglePlayerControls(!paused);
		Character.paused = paused;
	}
	
	public bool GetPaused() {
		return paused;
	}
	
	public bool GetStarted() {
		return started;
	}
	
	public void StartGame() {
		InitGame();
	}
	
	protected void togglePlayerControls(bool val) {
		hero.canControl = val;
		heroActions.canControl = val;
		heroLook.enabled = val;
		camLook.enabled = val;
		// The cursor is shown and unlocked whenever player controls are off.
		Screen.showCursor = !val;
		Screen.lockCursor = val;
	}
	
	public void manageCharacterShot(int colorIndex, string charName) {
		// Factory names are "Char" followed by the seed, so dropping the first 4 characters leaves
		// the seed.
		long seed = long.Parse(charName.Substring(4));
		
		bool found = false;

		// colorCouple is the first slot in which either member already holds this love color, or
		// -1 if none does. loveColorIndex starts at -1.
		int colorCouple = -1;

		for (int i = 0; i < maxCouples; i++) {
			if (couples[i][0] == null) {
				continue;
			}
			
			if (couples[i][0].loveColorIndex == colorIndex || couples[i][1].loveColorIndex == colorIndex) {
				colorCouple = i;
				break;
			}
		}
		
		for (int i = 0; i < maxCouples; i++) {
			if (couples[i][0] == null) {
				continue;
			}
			
			// This skips slots that do not contain the hit character.
			if (couples[i][0].GetSeed() != seed && couples[i][1].GetSeed() != seed) {
				continue;
			}
			
			// A color already claimed by another couple costs 4 seconds.
			if(colorCouple != -1 && i != colorCouple) {
				timerMsg.AddMessage("Wrong color !", -4);
				timer -= 4;
				Debug.Log(seed + " color for a diffent couple ! OUCH :(");
				found = true;
				break;
			}

			for (int j = 0; j < 2; j++) {
				int firstIndex = j;
				int otherIndex = j == 0 ? 1 : 0;
								
				if (couples[i][firstIndex].GetSeed() == seed) {
					found = true;
					
					// Not already matched
					if (!couples[i][firstIndex].isMatched) {
						// No match yet
						if (!couples[i][otherIndex].isMatched) {
							// This is the first hit on the couple. It marks the character with the
							// color and floats an icon 2.5 units above it, parented so the icon
							// follows the character.
							couples[i][firstIndex].isMatched = true;
							couples[i][firstIndex].loveColorIndex = colorIndex;
							
							GameObject tmpIcon = (GameObject)Instantiate(popupIcon);
							tmpIcon.name = "icon";
							tmpIcon.renderer.material.mainTexture = texIcons[0];
							tmpIcon.renderer.material.SetColor("_TintColor", loveColors[couples[i][firstIndex].loveColorIndex]);
							Vector3 pos = couples[i][firstIndex].transform.position;
							tmpIcon.transform.position = new Vector3(pos.x, pos.y + 2.5f, pos.z);
							tmpIcon.transform.parent = couples[i][firstIndex].transform;
							
						// The other one was matched -> make the couple
						} else {
							
							// The partner was already marked with a different color, so this costs
							// 4 seconds and leaves both unchanged.
							if (couples[i][otherIndex].loveColorIndex != colorIndex) {
								timerMsg.AddMessage("Wrong color !", -4);
								timer -= 4;
							
							} else {
								couples[i][firstIndex].isMatched = true;
								couples[i][firstIndex].loveColorIndex = colorIndex;
								
								couples[i][firstIndex].SetLover(couples[i][otherIndex]);
								couples[i][otherIndex].SetLover(couples[i][firstIndex]);
								
								GameObject tmpIcon = (GameObject)Instantiate(popupIcon);
								tmpIcon.name = "icon";
								tmpIcon.renderer.material.SetColor("_TintColor", loveColors[couples[i][firstIndex].loveColorIndex]);
								Vector3 pos = couples[i][firstIndex].transform.position;
								tmpIcon.transform.position = new Vector3(pos.x, pos.y + 2.5f, pos.z);
								tmpIcon.transform.parent = couples[i][firstIndex].transform;
								
								couples[i][otherIndex].gameObject.transform.FindChild("icon").renderer.material.mainTexture = texIcons[1];
							
								CreateCharacter(4);
								timerMsg.AddMessage("Matched !", 30);
								// Example: with 42.37 seconds left, the score rises by 1000 + 4237
								// = 5237, and 30 seconds are then added.
								score += 1000 + (Mathf.RoundToInt(timer*100));
								timer += 30;
							}
						}
					} else {
						// Hitting an already-marked character with another color is penalised. The
						// same color is ignored.
						if (couples[i][firstIndex].loveColorIndex != -1 && couples[i][firstIndex].loveColorIndex != colorIndex) {
							timerMsg.AddMessage("Wrong color !", -4);
							timer -= 4;
							Debug.Log(couples[i][firstIndex].GetSeed() + " match has different Color ! OUCH :(");
						} else {
							Debug.Log(couples[i][firstIndex].GetSeed() + " color already set");
						}
					}
				}
			}
			
			// Only the first slot containing the seed is handled.
			break;
		}
				
		// The hit character belongs to no couple, so this costs 4 seconds.
		if (!found) {
			timerMsg.AddMessage("Wrong character !", -4);
			timer -= 4;
		}
	}
	
	protected void MakeCouples(int num) {
		for (int i = 0; i < maxCouples; i++) {
			if (couples[i][0] != null) {
				continue;
			}
			
			// Random.value is between 0 and 1, so 1 pair in 12 is same-sex. That pair is two
			// females or two males; otherwise the pair is male then female.
			bool sameSex = Random.value*12 < 1;
			bool firstMale = true;
			bool secondMale = false;
			
			if (sameSex) {
				if (Random.value > 0.5f) {
					firstMale = false;
				} else {
					secondMale = true;
				}
			}
			
			couples[i][0] = FindFreeCharacter(firstMale);
			couples[i][1] = FindFreeCharacter(secondMale);
		}
	}
	
	public Character[][] GetCouples() {
		return couples;
	}
	
	public void ResetCouples() {
		for (int i = 0; i < maxCouples; i++) {
			couples[i][0] = null;
			couples[i][1] = null;
		} 
		
		numCouples = 0;
	}
	
	protected Character FindFreeCharacter(bool isMale) {
		Character newChar = charParent.GetChild(Random.Range(0, charParent.childCount)).GetComponent<Character>();
		// This keeps drawing random children until it finds an unchosen one of the requested sex,
		// so such a character must exist for the call to return.
		while (newChar.chosen || (isMale && newChar.GetSex() != CharSex.Male) || (!isMale && newChar.GetSex() != CharSex.Female)) {
			newChar = charParent.GetChild(Random.Range(0, charParent.childCount)).GetComponent<Character>();
		}
		newChar.chosen = true;
		return newChar;
	}
	
	protected void ResetPlayerPosition() {
		heroTransform.position = startPos;
		heroTransform.rotation = Quaternion.identity;
		heroLook.transform.rotation = Quaternion.identity;
		camLook.transform.rotation = Quaternion.identity;
	}
	
	// Create a certain number of new characters
	protected void CreateCharacter(int num)
	{		
		// Creates new characters while the count is not reached
		for (int i = 0; i < num; i++)
		{
			// We create the new object using the factory
			GameObject char1 = charFactory.CreateCharacter();
			
			// We set the the character's parent object to the characters group
			char1.transform.parent = charParent;
			
			// Both coordinates fall between -38 and 38.
			float posX = Random.value*76-38;
			float posZ = Random.value*76-38;
			// Points inside the central square are pushed out along one axis. For example, posX 10
			// becomes 24+(24-10)/2 = 31, and -10 becomes -23+(-23+10)/2 = -29.5.
			if (posX > -23 && posX < 24 && posZ > -23 && posZ < 24) {
				if (Random.value >= 0.5f) {
					posX = posX > 0 ? 24+(24-posX)/2 : -23+(-23-posX)/2;
				} else {
					posZ = posZ > 0 ? 24+(24-posZ)/2 : -23+(-23-posZ)/2;
				}
			}
			
			char1.transform.position = new Vector3(posX, 1.3f, posZ);
		}
	}
	
	public float GetTimer() {
		return timer;
	}
	
	public int GetScore() {
		return score;
	}
	
	public string[] GetScores() {
		return scores.ToArray();
	}
}
