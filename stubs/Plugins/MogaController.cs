// Stand-in for the Moga controller plugin's MogaController state constants (controller plugin not available here).
public static class MogaController
{
	public const int STATE_DISCONNECTED = 0;
	public const int STATE_CONNECTED = 1;
}
