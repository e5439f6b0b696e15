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
		// Y swings from -1 to +1 around the start point, one cycle every 2π ≈ 6.28 s.
		transform.position = new Vector3(OriginalPosition.x, 
			                  OriginalPosition.y + Mathf.Sin(Time.time), OriginalPosition.z);
	}
}
