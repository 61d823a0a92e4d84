// Stand-in for the Moga controller plugin's MogaInput (controller plugin not available here): no controller is
// connected, so every button is up and every axis at rest and the game's keyboard paths run.
using System.Collections.Generic;

public static class MogaInput
{
	static readonly Dictionary<string, MyControllerElements> bindings = new Dictionary<string, MyControllerElements>();

	public static int GetControllerState()
	{
		return MogaController.STATE_DISCONNECTED;
	}

	public static void RegisterInputButton(string name, MyControllerElements element)
	{
		bindings[name] = element;
	}

	public static void RegisterInputAxis(string name, MyControllerElements element)
	{
		bindings[name] = element;
	}

	static bool Pressed(string name)
	{
		// A bound element only reports while a controller is connected, and none ever is.
		return bindings.ContainsKey(name) && GetControllerState() == MogaController.STATE_CONNECTED;
	}

	public static bool GetButton(string name)
	{
		return Pressed(name);
	}

	public static bool GetButtonDown(string name)
	{
		return Pressed(name);
	}

	public static bool GetKeyDown(string name)
	{
		return Pressed(name);
	}

	public static float GetAxis(string name)
	{
		return 0f;
	}
}
