/*
 * Draws the in-game overlay, or the start menu while the game is paused, from inside OnGUI. The
 * overlay shows a jetpack fuel gauge, a timer, fading point messages from TimerMessages, the
 * score, and one portrait row per couple. Each portrait is built from layered textures tinted with
 * GUI.color. Start must find its parent's CharacterMotor, a GameObject named "GameManager" and a
 * TimerMessages on the same object before OnGUI runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameHUD : MonoBehaviour
{
	private CharacterMotorJumping jumping;
	private DukeActions dukeActions;
	
	public Texture cursor;
	private Game game;
	private TimerMessages timerMsg;
	
	public GUISkin skin;
	public Texture logoTex;
	
	/// <summary>
	/// Portrait layout by index: 0–5 base faces by skin and sex, 6–7 clothes by sex, 8–15 hair by
	/// style and sex, 16–17 male accessories, 18–19 female accessories, 20–22 glasses, 23 single
	/// heart, 24 matched heart, 25 small heart between portraits.
	/// </summary>
	public Texture[] portraitTex = new Texture[23];
	protected Color[] hairColors = new Color[] { new Color(0.1f, 0.09f, 0.08f), new Color(0.38f, 0.31f, 0.24f), new Color(0.89f, 0.8f, 0.29f), new Color(0.83f, 0.59f, 0.09f), new Color(0.83f, 0.8f, 0.76f)};
	/// <summary>
	/// Entries follow CharClothColor order, one per member.
	/// </summary>
	protected Color[] clothesColors = new Color[] { new Color(0.2f, 0.23f, 0.66f), new Color(0.31f, 0.58f, 0.13f), new Color(0.92f, 0.65f, 0.64f), new Color(0.6f, 0.6f, 0.6f),
	  new Color(0.85f, 0.82f, 0.07f), new Color(0.95f, 0.73f, 0.25f), new Color(0.92f, 0.16f, 0.58f), new Color(0.86f, 0.13f, 0.18f), new Color(0.46f, 0.39f, 0.25f)};
	
	/// <summary>
	/// Indexed by Character.loveColorIndex, so that index must be 0, 1 or 2.
	/// </summary>
	protected Color[] loveColors = new Color[] { new Color(1.0f, 0.0f, 0.0f, 1.0f), new Color(0.0f, 1.0f, 0.0f, 1.0f), new Color(0.0f, 0.0f, 1.0f, 1.0f) };
	
	public Texture[] flyTex = new Texture[2];
	
	void Start ()
	{
		jumping = transform.parent.gameObject.GetComponent<CharacterMotor>().jumping;
		dukeActions = transform.parent.gameObject.GetComponent<DukeActions>();
		game = GameObject.Find("GameManager").GetComponent<Game>();
		timerMsg = gameObject.GetComponent<TimerMessages>();
	}
	
	void Update ()
	{
	}
	
	void OnGUI ()
	{
		GUI.skin = skin;
		
		if (game.GetPaused())
		{
			DisplayStartMenu();
		}
		else
		{
			DisplayGameHUD();
		}
	}
	
	protected void DisplayGameHUD ()
	{
		// jetpack fly jauge
		GUI.DrawTexture(new Rect(Screen.width-128, Screen.height-256, 128, 256), flyTex[0]);

		// The fill height is 243 pixels times the fuel fraction, floored; with jauge 50 of 100,
		// ratio 0.5 gives 121 pixels.
		float ratio = (jumping.jauge/jumping.jaugeMax);
		int cropHeight = Mathf.FloorToInt(243 * ratio);
		int startHeight = Screen.height-5;
		// The negative height makes the bar grow upward from 5 pixels above the bottom edge. The
		// texture rectangle samples only the lower ratio part of the fill image, so it is cropped
		// rather than squashed.
		GUI.DrawTextureWithTexCoords(new Rect(Screen.width-76, startHeight, 76, -cropHeight), flyTex[1], new Rect(0.0f, ratio, 1.0f, -ratio));
		
		// timer
		int minutes = Mathf.FloorToInt( game.GetTimer() / 60.0f );
		// With a timer of 125.7 seconds, minutes is 2 and secondes is 5, shown as "2 : 05".
		int secondes = Mathf.FloorToInt( game.GetTimer() - minutes * 60 );
		// The black copy is drawn 2 pixels lower first and acts as a shadow under the white text.
		GUI.color = Color.black;
		GUI.Label(new Rect(Screen.width/2-100, 7, 200, 50), minutes+" : "+secondes.ToString().PadLeft(2, '0'), skin.GetStyle("timer"));
		GUI.color = Color.white;
		GUI.Label(new Rect(Screen.width/2-100, 5, 200, 50), minutes+" : "+secondes.ToString().PadLeft(2, '0'), skin.GetStyle("timer"));

		GUI.color = Color.white;
		
		// timer messages
		List<Message> msgs = timerMsg.GetMessages();
		for (int i=0; i<msgs.Count; i++)
		{
			// Alpha is timer/5. Messages start at 3 seconds, so they appear at 0.6 opacity and
			// fade out. Row i sits 20 pixels per row below the timer, and the newest message is
			// first.
			GUI.color = new Color(0.0f, 0.0f, 0.0f, msgs[i].timer/5.0f);
			GUI.Label(new Rect(Screen.width/2-200, i*20+52, 400, 80), msgs[i].points+" - "+msgs[i].text, skin.GetStyle("timer"));
			// Positive points show in green; zero or negative points show in red.
			if (msgs[i].points > 0)
			{
				GUI.color = new Color(0.0f, 1.0f, 0.0f, msgs[i].timer/5.0f);
			}
			else
			{
				GUI.color = new Color(1.0f, 0.0f, 0.0f, msgs[i].timer/5.0f);
			}
			GUI.Label(new Rect(Screen.width/2-200, i*20+50, 400, 80), msgs[i].points+" - "+msgs[i].text, skin.GetStyle("timer"));
		}
		
		GUI.color = Color.white;
		
		// score
		GUI.Label(new Rect(Screen.width-250, 5, 80, 20), "Score : ", skin.GetStyle("scoreTitle"));
		// The score is zero-padded to 8 digits, so 1234 shows as 00001234.
		GUI.Label(new Rect(Screen.width-170, 5, 165, 20), game.GetScore().ToString().PadLeft(8, '0'), skin.GetStyle("score"));
		
		// Couples whose first slot is null are skipped. Rows are placed by active rather than i,
		// so drawn rows stack 130 pixels apart with no gaps.
		Character[][] chars = game.GetCouples();
		int active = 0;
		for (int i=0; i<chars.Length; i++)
		{
			if (chars[i][0] == null) continue;
			
			CharacterAttr attr1 = chars[i][0].GetAttributes();
			CharacterAttr attr2 = chars[i][1].GetAttributes();
			
			// portraits
			Rect port1 = new Rect(0, 130 * active + 10, 80, 99);
			Rect port2 = new Rect(96, 130 * active + 10, 80, 99);
			
			// The base face index is skinColor + sex*3; a female with Brown skin uses 1 + 3 = 4.
			GUI.DrawTexture(port1, portraitTex[(int)attr1.skinColor + (int)attr1.sex*3]);
			GUI.DrawTexture(port2, portraitTex[(int)attr2.skinColor + (int)attr2.sex*3]);
			
			// left heart
			GUI.DrawTexture(new Rect(80, 130 * active + 52, 16, 16), portraitTex[25]);
			
			// cloth color
			GUI.color = clothesColors[(int)attr1.clothColor];
			// Layers are drawn in order: face, clothes, male accessory, glasses, hair, female
			// accessory. Each later layer covers the earlier ones.
			GUI.DrawTexture(port1, portraitTex[6 + (int)attr1.sex]);
			
			GUI.color = clothesColors[(int)attr2.clothColor];
			GUI.DrawTexture(port2, portraitTex[6 + (int)attr2.sex]);
			
			// accessory hair color
			if (attr1.sex == CharSex.Male && attr1.accessory != CharAccessory.None)
			{
				// A male's moustache or beard takes his hair color; accessory + 15 gives 16 or 17.
				GUI.color = hairColors[(int)attr1.hairColor];
				GUI.DrawTexture(port1, portraitTex[(int)attr1.accessory + 15]);
			}
			
			if (attr2.sex == CharSex.Male && attr2.accessory != CharAccessory.None)
			{
				GUI.color = hairColors[(int)attr2.hairColor];
				GUI.DrawTexture(port2, portraitTex[(int)attr2.accessory + 15]);
			}
			
			// glasses
			GUI.color = Color.white;
			if (attr1.glasses != CharGlasses.None)
			{
				// Glasses are drawn untinted; glasses + 19 gives 20 to 22.
				GUI.DrawTexture(port1, portraitTex[(int)attr1.glasses+19]);
			}
			
			if (attr2.glasses != CharGlasses.None)
			{
				GUI.DrawTexture(port2, portraitTex[(int)attr2.glasses+19]);
			}
			
			// hair color
			GUI.color = hairColors[(int)attr1.hairColor];
			// The hair index is 8 + style + sex*4; a female with Hair3 uses 8 + 2 + 4 = 14.
			GUI.DrawTexture(port1, portraitTex[8 + (int)attr1.hairStyle + (int)attr1.sex*4]);
			
			GUI.color = hairColors[(int)attr2.hairColor];
			GUI.DrawTexture(port2, portraitTex[8 + (int)attr2.hairStyle + (int)attr2.sex*4]);
			
			// accessory cloth color
			if (attr1.sex == CharSex.Female && attr1.accessory != CharAccessory.None)
			{
				GUI.color = clothesColors[(int)attr1.clothColor];
				// A female's accessory takes her cloth color; accessory + 17 gives 18 or 19.
				GUI.DrawTexture(port1, portraitTex[(int)attr1.accessory + 17]);
			}
			
			if (attr2.sex == CharSex.Female && attr2.accessory != CharAccessory.None)
			{
				GUI.color = clothesColors[(int)attr2.clothColor];
				GUI.DrawTexture(port2, portraitTex[(int)attr2.accessory + 17]);
			}
			
			// couple matchs
			if (chars[i][0].isMatched && chars[i][1].isMatched)
			{
				GUI.color = loveColors[chars[i][0].loveColorIndex];
				GUI.DrawTexture(new Rect(0, 130 * active + 10, 32, 32), portraitTex[24]);
				GUI.color = loveColors[chars[i][1].loveColorIndex];
				GUI.DrawTexture(new Rect(96, 130 * active + 10, 32, 32), portraitTex[24]);
			}
			else if (chars[i][0].isMatched)
			{
				GUI.color = loveColors[chars[i][0].loveColorIndex];
				GUI.DrawTexture(new Rect(0, 130 * active + 10, 32, 32), portraitTex[23]);
			}
			else if (chars[i][1].isMatched)
			{
				GUI.color = loveColors[chars[i][1].loveColorIndex];
				GUI.DrawTexture(new Rect(96, 130 * active + 10, 32, 32), portraitTex[23]);
			}
			
			// Resets the tint so later drawing is not colored.
			GUI.color = Color.white;
			
			active++;
		}
		
		if (active == 0)
		{
			GUILayout.Label("Aucun couple");
		}
		
		// cursor
		GUI.DrawTexture(new Rect(Screen.width/2-16, Screen.height/2-16, 32, 32), cursor);
	}
	
	/// <summary>
	/// The 500x444 logo is centered at the top, and the button area starts right below it at y 444.
	/// </summary>
	protected void DisplayStartMenu ()
	{
		// draw logo
		GUI.DrawTexture(new Rect(Screen.width/2-250, 0, 500, 444), logoTex);
		// set up the box
		GUILayout.BeginArea (new Rect (Screen.width/2 - 125, 444, 250, 600));
		// menu
		if (GUILayout.Button ("New game"))
		{
			game.StartGame();
		}
		if (GUILayout.Button ("Quit game"))
		{
			Application.Quit();
		}
		// end the box
		GUILayout.EndArea ();
		
		// A 400-pixel-tall panel on the right edge, centered vertically, lists the top scores or a
		// placeholder when there are none.
		GUILayout.BeginArea (new Rect (Screen.width - 200, Screen.height/2 - 200, 200, 400));
		GUILayout.Label("Top Scores", skin.GetStyle("topScoreTitle"));
		string[] scores = game.GetScores();
		if (scores.Length > 0)
		{
			for (int i=0; i<scores.Length; i++)
			{
				GUILayout.Label(scores[i], skin.GetStyle("topScore"));
			}
		}
		else
		{
			GUILayout.Label("No top score yet", skin.GetStyle("topScore"));
		}
		GUILayout.EndArea();
	}
}
