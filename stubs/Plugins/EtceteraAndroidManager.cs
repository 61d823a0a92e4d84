// Stand-in for Prime31 Etcetera's EtceteraAndroidManager (Android OS plugin not available here): the alert button event.
using System;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
}
