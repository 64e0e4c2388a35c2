using UnityEngine;

public class CircleRotation : MonoBehaviour
{	
	public float Frequency = 2f;
	public float Amplitude = 2f;

	private Vector3 pos;

	void Start()
	{
		pos = transform.localPosition;
	}

	void Update()
	{
		// Offset is applied to the start position; Frequency is in radians per second.
		Vector3 offset = new Vector3(Mathf.Sin(Time.time * Frequency) * Amplitude, Mathf.Cos(Time.time * Frequency) * Amplitude, 0f);
		transform.localPosition = pos + offset;
	}
}
