// Stand-in for the Moga controller plugin's ControllerState constants (controller plugin not available here).
public static class ControllerState
{
	public const int Found = MogaController.STATE_CONNECTED;
}
