/*
 * Yaws this object while Player is disabled. Player enables this component in OnDisable and
 * disables it in OnEnable. A touch drag turns it by half the horizontal screen movement, reversed,
 * so a 40-pixel drag right gives -20°. Moga triggers turn it at 180°/s.
 */
using UnityEngine;

public class RotatePlayer : MonoBehaviour {

	bool bEnabled;

	/// <summary>
	/// Static, so button and axis names are registered only once across all instances.
	/// </summary>
	static bool bInit = false;
	void Start () {
		if(!bInit)
		{
			MogaInput.RegisterInputButton("Back", MyControllerElements.B);
			MogaInput.RegisterInputButton("Enter", MyControllerElements.A);
			MogaInput.RegisterInputButton("Start", MyControllerElements.Start);

			MogaInput.RegisterInputButton("LTrigger", MyControllerElements.L1);
			MogaInput.RegisterInputButton("RTrigger", MyControllerElements.R1);
			
			MogaInput.RegisterInputButton("LTrigger2", MyControllerElements.L2);
			MogaInput.RegisterInputButton("RTrigger2", MyControllerElements.R2);
			
			MogaInput.RegisterInputAxis("Horizontal", MyControllerElements.analogL_X);
			
			MogaInput.RegisterInputAxis("Vertical", MyControllerElements.analogL_Y);


			MogaInput.RegisterInputAxis("LookHorizontal", MyControllerElements.analog_R_X);
			
			MogaInput.RegisterInputAxis("LookVertical", MyControllerElements.analog_R_Y);
			
			bInit = true;
		}
	}
	
	void Update () 
	{
		bool set = false;

		if(!GlobalManager.IsGUIElementClicked())
		{
			for(int x = 0; x < MyInput.g_MaxInputs; x++)
			{
				// A touch counts when it is newly pressed, or when it is still held and a touch
				// counted last frame.
				if((MyInput.g_KeyDown[x] && MyInput.g_KeyDownPrev[x] == false) || (bEnabled == true && MyInput.g_KeyDown[x]))
				{
					set = true;
					bEnabled = true;

					if(MyInput.g_KeyDownPrev[x] == true)
					{
						transform.Rotate(0.0f, -(MyInput.g_ScreenPoint[x].x - MyInput.g_ScreenPointPrev[x].x) * 0.5f, 0.0f);
					}
				}
			}

			if(MogaInput.GetControllerState() == (int)MogaState.ERROR_NO_ERROR)	//then moga connected
			{
				float fRotConvert = 0;

				if(MogaInput.GetButton("RTrigger") || MogaInput.GetButton("RTrigger2"))
				{
					fRotConvert = -180.0f * Time.deltaTime;
					
				}
				if(MogaInput.GetButton("LTrigger") || MogaInput.GetButton("LTrigger2"))
				{
					// This assignment comes second, so the left trigger wins when both are held.
					fRotConvert = 180.0f * Time.deltaTime;
				}

				transform.Rotate(0.0f, fRotConvert, 0.0f);
			}
		}
		
		// Stores whether any touch counted this frame, so held touches keep turning next frame.
		bEnabled = set;
	}
}
