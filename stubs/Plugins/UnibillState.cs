// Stand-in for Unibill's UnibillState (billing library not available here).
public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS
}
