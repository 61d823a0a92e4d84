using UnityEngine;

/// <summary>
/// An on-screen touch control of the local player, on the analog objects Player switches on while
/// it plays (and their button children). A pad sends how far a touch inside its GUITexture sits
/// from the centre, -1..1 each way times speed, to Move or Rotate; a button sends Attack or Jump.
/// Player clears its inputs every update, so they are sent every frame a touch is held.
/// </summary>
public class TouchControl : MonoBehaviour {
	public enum eControl
	{
		MOVE,
		ROTATE,
		ATTACK,
		JUMP
	}

	public eControl control;
	public Vector2 speed = Vector2.one;

	void Update () {
		Rect pad = guiTexture.GetScreenRect();
		for(int i = 0; i < MyInput.g_MaxInputs; i++)
		{
			Vector2 loc = MyInput.GetInputLocation(i);
			if(!MyInput.g_KeyDown[i] || !pad.Contains(loc))
			{
				continue;
			}
			Vector2 axis = new Vector2((loc.x - pad.center.x) / (pad.width * 0.5f) * speed.x, (loc.y - pad.center.y) / (pad.height * 0.5f) * speed.y);
			switch(control)
			{
				case eControl.MOVE:
					Player.Move(axis);
					GlobalManager.LeftJoystickMoved(axis);
					break;
				case eControl.ROTATE:
					Player.Rotate(axis);
					GlobalManager.RightJoystickMoved(axis);
					break;
				case eControl.ATTACK:
					Player.Attack();
					break;
				case eControl.JUMP:
					Player.Jump();
					break;
			}
		}
	}
}
