// Stand-in for the MouseLook script that a Unity project imports from the Standard Assets, written from the game's
// calls: while enabled it turns its own transform by the mouse, a degree a unit, with no angle of its own.
using UnityEngine;

public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseX;
	
	// Left and right by "Mouse X"; up and down by "Mouse Y".
	void Update () {
		if (axes == RotationAxes.MouseX) {
			transform.Rotate(0, Input.GetAxis("Mouse X"), 0);
		} else {
			transform.Rotate(-Input.GetAxis("Mouse Y"), 0, 0);
		}
	}
}
