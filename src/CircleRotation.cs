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
		// Offsets accumulate per frame; Frequency is in radians per second.
		pos += new Vector3(Mathf.Sin(Time.time * Frequency) * Amplitude, Mathf.Cos(Time.time * Frequency) * Amplitude, 0f);
		transform.localPosition = pos;
	}
}
