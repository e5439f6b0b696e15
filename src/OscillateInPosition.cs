using UnityEngine;

public class OscillateInPosition : MonoBehaviour
{
	Vector3 OriginalPosition;
	float initTime;
	public float Frequency = 1.0f;
	public float Amplitude = 10.0f;

	// Use this for initialization
	void Start ()
	{
		OriginalPosition = transform.position;
		initTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
		// Y swings by Amplitude around the start point, Frequency radians a second since Start.
		transform.position = new Vector3(OriginalPosition.x, 
			                  OriginalPosition.y + Amplitude * Mathf.Sin(Frequency * (Time.time - initTime)), OriginalPosition.z);
	}
}
