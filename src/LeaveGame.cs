/*
 * Defines a component whose Leave method has an empty body, so a Leave message sent to it has no
 * effect.
 */
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Exceptions;

public class LeaveGame : MonoBehaviour {

	void Leave()
	{
    }
}
