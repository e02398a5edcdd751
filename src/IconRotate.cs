using UnityEngine;

public class IconRotate : MonoBehaviour
{
	public static Transform camTrans;
	protected float angle;
	
	void Start ()
	{
	}
	
	/// <summary>
	/// Each frame this turns the icon about the Y axis toward the camera. camTrans is static and
	/// must be assigned before the first Update.
	/// </summary>
	void Update ()
	{
		Vector3 camPos = camTrans.position;
		Vector3 pos = transform.position;
		
		angle = gameObject.transform.rotation.y + transform.parent.rotation.y;

		float ang = Mathf.Atan( (camPos.z - pos.z) / (camPos.x - pos.x) );
		transform.Rotate(Vector3.up, ang - angle);
	}
}
