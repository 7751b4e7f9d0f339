/*
 * Spins this object about world Y, each frame easing toward a yaw rotateSpeed degrees ahead.
 */
using UnityEngine;

public class CameraStand : MonoBehaviour
{
	public float rotateSpeed;

	protected float y;

	private void Update()
	{
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, transform.rotation.eulerAngles.y + rotateSpeed, 0), Time.deltaTime * rotateSpeed);
	}
}
