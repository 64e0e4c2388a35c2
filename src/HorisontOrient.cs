/*
 * Runs after each frame's updates and forces landscape autorotation. It tilts this object around Z
 * by the accelerometer's x reading times 90, so an x of 0.5 gives 45 degrees.
 */
using UnityEngine;

public class HorisontOrient : MonoBehaviour
{
	private DeviceOrientation currentOrientation;
	private float angle = 0f;

	private void LateUpdate()
	{
		DeviceRotationHandler();
	}

	private void DeviceRotationHandler()
	{
		CheckScreenSettings();
		angle = Input.acceleration.x * 90;
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}

	//in gui check orientation (on change)
	private void CheckScreenSettings()
	{
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
