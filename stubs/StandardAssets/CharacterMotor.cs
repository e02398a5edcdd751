// Stand-in for the CharacterMotor script that a Unity project imports from the Standard Assets, written from the
// game's calls: it moves its object by movement.velocity, and flies it with the jetpack while Jump is held.
using UnityEngine;

[System.Serializable]
public class CharacterMotorMovement {
	// Used up by each frame's move: a character stops unless its script sets it again.
	public Vector3 velocity;
}

[System.Serializable]
public class CharacterMotorJumping {
	public bool enabled = true;
	// The jetpack's fuel, in seconds of flight.
	public float jauge = 3;
	public float jaugeMax = 3;
}

public class CharacterMotor : MonoBehaviour {
	public bool canControl = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public CharacterMotorJumping jumping = new CharacterMotorJumping();
	protected float flySpeed = 4;
	protected float groundHeight;
	
	void Start () {
		groundHeight = transform.position.y;
	}
	
	// While flying it lifts the object and drains the fuel; otherwise the object sinks back to where it started
	// and the fuel refills.
	void Update () {
		Vector3 pos = transform.position + movement.velocity * Time.deltaTime;
		movement.velocity = new Vector3(0, 0, 0);
		if (canControl && jumping.enabled && Input.GetButton("Jump") && jumping.jauge > 0) {
			pos.y += flySpeed * Time.deltaTime;
			jumping.jauge = System.Math.Max(0, jumping.jauge - Time.deltaTime);
		} else {
			pos.y = System.Math.Max(groundHeight, pos.y - flySpeed * Time.deltaTime);
			jumping.jauge = System.Math.Min(jumping.jaugeMax, jumping.jauge + Time.deltaTime);
		}
		transform.position = pos;
	}
}
