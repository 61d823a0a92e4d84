// Stand-in for the Moga controller plugin's MogaState (controller plugin not available here).
public enum MogaState
{
	ERROR_NO_ERROR = MogaController.STATE_CONNECTED
}
