using UnityEngine;

public class ObjectActivationByDevice : MonoBehaviour
{

	[Header("Android")]
	public bool androidActivation = false;

	[Header("iPad Specific")]
	public bool iPad1Gen = true;
	public bool iPad2Gen = true;
	public bool iPad3Gen = true;
	public bool iPad4Gen = true;
	public bool iPad5Gen = true;
	public bool iPadMini1Gen = true;
	public bool iPadMini2Gen = true;
	public bool iPadMini3Gen = true;
	public bool iPadAir2 = true;

	[Header("iPhone Specific")]
	public bool iPhone4 = true;
	public bool iPhone4S = true;
	public bool iPhone5 = true;
	public bool iPhone5C = true;
	public bool iPhone5S = true;
	public bool iPhone6 = true;
	public bool iPhone6S = true;
	public bool iPhone6Plus = true;
	public bool iPhone6SPlus = true;

	void Start ()
	{
		gameObject.SetActive(true);

		// Whatever the device, the object ends Start inactive unless androidActivation is ticked,
		// because this check reads no platform or model.
		if (!androidActivation) 
		{
			gameObject.SetActive(false);
		}
	}
}
