// Stand-in for the Moga controller plugin's element names (controller plugin not available here).
public enum MyControllerElements
{
	A,
	B,
	Start,
	L1,
	R1,
	L2,
	R2,
	analogL_X,
	analogL_Y,
	analog_R_X,
	analog_R_Y
}
