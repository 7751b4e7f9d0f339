using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public Transform bodyRoot;

	public CameraController cameraController;

	public Transform PlayerBodyRoot => bodyRoot;

	public bool IsAlive { get; protected set; } = true;

	private void OnTriggerEnter(Collider other)
	{
		// A car that reaches the player kills it and shakes the camera.
		if (!IsAlive || other.GetComponent<CarController>() == null) return;

		IsAlive = false;
		cameraController.Shake();
	}
}
