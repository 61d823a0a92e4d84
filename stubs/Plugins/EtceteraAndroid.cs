// Stand-in for Prime31 Etcetera's EtceteraAndroid (Android OS plugin not available here): toasts go to the log.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showToast(string text, bool useShortDuration)
	{
		Debug.Log("Toast: " + text);
	}
}
