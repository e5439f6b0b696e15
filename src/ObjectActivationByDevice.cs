/*
 * Switches its GameObject off at Start when the inspector flag for the current device is cleared.
 * On iOS, reflection looks up the public bool field whose name matches the text of
 * Device.generation; on other platforms, androidActivation decides.
 */
using UnityEngine;
using UnityEngine.iOS;
using System.Reflection;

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

		// On iOS the flag named after the device's model decides (a model without one stays active);
		// elsewhere androidActivation does.
		bool activation = androidActivation;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// GetField with only a name finds public fields whose name exactly matches the model's
			// enum text, so renaming a flag detaches it from that model.
			FieldInfo flag = GetType().GetField(Device.generation.ToString());
			activation = flag == null || (bool)flag.GetValue(this);
		}

		if (!activation) 
		{
			gameObject.SetActive(false);
		}
	}
}
