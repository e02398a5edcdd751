/*
 * Turns player input into arrows while canControl is set, which Game toggles. Holding Fire1 sets
 * the shot force. Releasing it spawns an arrow at the camera, pushes it with an impulse along the
 * view direction, tags it with the current color and plays a random clip. The scroll wheel cycles
 * the color among the unlocked ones and tints the arrow-tip object to match.
 */
using UnityEngine;

public class DukeActions : MonoBehaviour {
	
	public GameObject refArrow;
	protected Vector3 startOffset;
	public float force;
	public float forceMax = 40;
	protected float forceInc = 24;

	protected bool charging;

	protected Transform camTrans;
	
	protected Color[] colors;
	protected int colorIndex;
	protected int unlockedColors = 3;
	
	public AudioClip[] sndArrows;
	
	protected GameObject arrowTip;
	
	public bool canControl;
	
	// Use this for initialization
	void Start () {
		camTrans = transform.FindChild("Main Camera").transform;
		startOffset = new Vector3(0f, 0f, 0.2f);
		
		colors = new Color[] {
			new Color(1f, 0f, 0f, 1),
			new Color(0f, 1f, 0f, 1),
			new Color(0f, 0f, 1f, 1),
		};
		
		arrowTip = GameObject.Find("DukeArrowTip");
		// colorIndex starts at 0, so the tip begins with the first color.
		arrowTip.renderer.material.color = colors[colorIndex];
	}
	
	// Update is called once per frame
	void Update () {
		if (!canControl) {
			return;
		}
		
		if (Input.GetButton("Fire1")) {
			if (!charging) {
				charging = true;
				force = 0;
			}
			
			// Force is set to 40 on every frame the button is held. This overrides the reset just
			// above, so a released shot always uses 40.
			force = 40; // FIRE !
		}
		
		// UP
		if (Input.GetButtonUp("Fire1")) {
			
			// CREATE ARROW
			if (force > 0) {
				GameObject arrow = (GameObject)Instantiate(refArrow);
	                Quaternion arrowRot = camTrans.rotation;
	                arrow.transform.rotation = arrowRot;
				// The offset is rotated by the camera rotation, so the arrow appears 0.2 units
				// ahead of the camera along its view.
				Vector3 arrowPos = camTrans.position + (arrowRot * startOffset);
				arrow.transform.position = arrowPos; 
				
				Vector3 arrowForce = arrowRot * new Vector3( 0, 0, this.force);
				arrow.GetComponent<Rigidbody>().AddForce( arrowForce, ForceMode.Impulse );
			
				Arrow a = arrow.GetComponent<Arrow>();
				a.dukeActions = this;
				a.SetColor(colorIndex);
				charging = false;
				force = 0;
				
				// The int range excludes 3, so indices 0 to 2 are drawn, and sndArrows needs at
				// least three clips.
				audio.PlayOneShot(sndArrows[UnityEngine.Random.Range(0, 3)]);
			}
		}
		
		if (Input.GetAxis("Mouse ScrollWheel") > 0) {
			// Adding colors.Length-1 steps back by one: 0 goes to 2 and 2 goes to 1 when
			// unlockedColors is 3. This equals a decrement only while all three colors are
			// unlocked.
			colorIndex = (colorIndex + (colors.Length-1)) % unlockedColors;
			arrowTip.renderer.material.color = colors[colorIndex];
		}
		
		if (Input.GetAxis("Mouse ScrollWheel") < 0) {
			colorIndex = (colorIndex + 1) % unlockedColors;
			arrowTip.renderer.material.color = colors[colorIndex];
		}
	}
}
