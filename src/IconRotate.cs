/*
 * Each frame, yaws the object about its up axis so its forward side faces the shared camTrans,
 * which must be set before Update runs.
 */
using UnityEngine;

public class IconRotate : MonoBehaviour
{
	public static Transform camTrans;
	protected float angle;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		Vector3 camPos = camTrans.position;
		Vector3 pos = transform.position;
		
		angle = gameObject.transform.localRotation.eulerAngles.y + transform.parent.rotation.eulerAngles.y;

		float ang = Mathf.Atan2( camPos.x - pos.x, camPos.z - pos.z ) * Mathf.Rad2Deg;
		transform.Rotate(Vector3.up, ang - angle);
	}
}
