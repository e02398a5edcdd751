/*
 * Handles an arrow in flight. DukeActions spawns it and calls SetColor. On any collision it
 * reports hits on objects whose names contain "Char" to the shared Game, then destroys itself.
 * OnDestroy then leaves a short explosion in the arrow's color.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public DukeActions dukeActions;
	public GameObject refExplo;
	
	protected static Color[] colors = new Color[] {
			new Color(1f, 0f, 0f, 1),
			new Color(0f, 1f, 0f, 1),
			new Color(0f, 0f, 1f, 1),
	};
	protected Color color;
	protected int colorIndex;
	
	public static Game game;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetColor(int pColorIndex) {
		colorIndex = pColorIndex;
		// The color index must be 0 to 2. The same index is what Game compares against couples'
		// love colors.
		color = colors[colorIndex];
		transform.GetChild(0).particleSystem.startColor = color;
	}
	
	void OnCollisionEnter(Collision collision) {
		string cName = collision.gameObject.name;
		
		if (cName.Contains("Char")) {
			game.manageCharacterShot(colorIndex, cName);
		}
		
		// Destroy runs on every collision, hit or miss, so each arrow ends with an explosion
		// through OnDestroy.
		Destroy(gameObject);
	}
	
	void OnDestroy() {
		GameObject expo = (GameObject)Instantiate(refExplo);
		expo.transform.position = transform.position;
		Quaternion rot = new Quaternion(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 0);
		expo.transform.rotation = rot;
		expo.particleSystem.startColor = color;
		Destroy(expo, 1f);
	}
}
