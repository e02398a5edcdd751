/*
 * Drives one crowd character as a timer-based state machine. Update counts the timer down for the
 * current state and picks a new action when it expires. DoAction then applies that state's
 * behaviour each frame. Idle and Moving alternate through NewAction. Running is entered from
 * SetLover, or from Shot when the character is matched and has a love target. In Running the
 * character spins faster and faster, fades out, explodes and is destroyed. While the static paused
 * flag is set, all characters stop updating.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	protected float angle;
	protected float rotSpeed = 90;
	protected float moveSpeed = 4;
	protected float rotDir = 1;
	protected CharStatus status;
	protected float timer;
	
	protected float runningTime = 5;
	
	public int loveColorIndex = -1;
	
	protected CharacterMotor motor;
	public GameObject refExplo;
	
	protected CharacterAttr attributes;
	public Character loveTarget;
	public bool chosen;
	
	public bool isMatched;
	
	public static bool paused;
	
	// Use this for initialization
	void Start () {
		angle = Random.Range(0, 360);
		this.transform.Rotate(0, angle, 0);
		status = CharStatus.Idle;
		// The first action starts after a random 2 to 5 seconds.
		timer = Random.value * 3f + 2f;
		motor = gameObject.GetComponent<CharacterMotor>();
		motor.jumping.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (paused) {
			return;
		}
		switch (status) {
		case CharStatus.Hugging:
			break;
		case CharStatus.Running:
			// Running's timer is counted down in DoAction instead, so it is not decremented twice.
			break;
		case CharStatus.Idle:
			timer -= Time.deltaTime;
			if (timer <= 0) {
				timer = NewAction();
			}
			break;
		case CharStatus.Moving:
			timer -= Time.deltaTime;
			if (timer <= 0) {
				timer = NewAction();
			}
			break;
		case CharStatus.Hurt:
			timer -= Time.deltaTime;
			if (timer <= 0) {
				timer = NewAction();
			}
			break;
		case CharStatus.Shot:
			timer -= Time.deltaTime;
			
			if (timer <= 0) {
				// When the Shot timer ends, a matched character with a love target switches to the
				// fade-out run, and any other character goes back to wandering.
				if (isMatched && loveTarget != null) {
					status = CharStatus.Running;
					timer = runningTime;
				} else {
					timer = NewAction();
				}
			}
			break;
		}
		
		DoAction();
	}
	
	public void Init(CharacterAttr pAttr) {
		attributes = pAttr;
	}
	
	public long GetSeed() {
		return attributes.seed;
	}
	
	public CharSex GetSex() {
		return attributes.sex;
	}
	
	protected float NewAction() {
		// Random.Range on ints excludes 10, so this draws 0 to 9 and idles 2 times in 10, for 1 to
		// 3 seconds. Otherwise the character moves for 4 to 9 seconds.
		if (Random.Range(0, 10) < 2) {
			status = CharStatus.Idle;
			return 1f + Random.value * 2;;
		}
		
		float oldAngle = angle;
		angle = Random.Range(0, 360);
		// LerpAngle steps along the shorter arc, so the sign of one small step gives the turn
		// direction. For example, from 350 to 10 it returns about 350.22, so rotDir is 1 and the
		// character turns through 0 instead of back through 180.
		rotDir = Mathf.LerpAngle(oldAngle, angle, 1f / rotSpeed) - oldAngle > 0 ? 1 : -1;

		status = CharStatus.Moving;
		return 4 + Random.value * 5;
	}
	
	protected void DoAction() {
		switch (status) {
		case CharStatus.Moving:
			DoMoving();
			break;
		case CharStatus.Running:
			// The spin rate grows from 0 to 2500 degrees per second as the timer runs from 5 to 0.
			transform.Rotate(Vector3.up, (runningTime-timer)* 500 * Time.deltaTime);
			timer -= Time.deltaTime;
			Color currentColor = renderer.material.color;
			// Alpha fades linearly from 1 to 0 over runningTime. This only shows if the material's
			// shader uses alpha.
			currentColor.a = (timer / runningTime);
			renderer.material.color = currentColor;
			
			if (timer <= 0) {
				GameObject expo = (GameObject)Instantiate(refExplo);
				expo.transform.position = transform.position;
				Quaternion rot = new Quaternion(0, UnityEngine.Random.value, 0, 0);
				expo.transform.rotation = rot;
				Destroy(expo.gameObject, 2f);
				Destroy(gameObject);
			}
			break;
		}
	}
	
	protected void DoMoving() {
		float curAngle = transform.rotation.eulerAngles.y;
		
		if (status == CharStatus.Running) {
			Debug.Log(curAngle + " " + angle);
		}
		
		/*** ROTATION CALCULATION ***/
		if (rotDir != 0) {
			float change = rotDir * rotSpeed * Time.deltaTime;
			// Stops on the target heading once it is within this step, on either side of 0/360,
			// instead of overshooting it, then sets rotDir to 0 so turning ends until the next
			// NewAction.
			if (Mathf.Abs(Mathf.DeltaAngle(curAngle, angle)) <= Mathf.Abs(change)) {
				transform.Rotate(Vector3.up, angle - curAngle);
				rotDir = 0;
			} else {
				transform.Rotate(Vector3.up, change);
			}
		}
		
		/*** MOVEMENT CALCULATION ***/
		float rot = transform.rotation.eulerAngles.y;
		// Walks along its own forward direction in the XZ plane.
		Vector3 directionVector = new Vector3(Mathf.Sin( rot * Mathf.Deg2Rad ), 0, Mathf.Cos( rot * Mathf.Deg2Rad ));
		// The velocity is passed to the CharacterMotor each Moving frame, and the motor performs
		// the actual movement.
		motor.movement.velocity = directionVector * moveSpeed;
	}
	
	public CharacterAttr GetAttributes() {
		return attributes;
	}
	
	/// <summary>
	/// This starts the run at once, with a full timer. Game calls it on both members of a couple,
	/// so both fade and are destroyed together after runningTime.
	/// </summary>
	public void SetLover(Character lover) {
		loveTarget = lover;
		status = CharStatus.Running;
		timer = runningTime;
	}
}
