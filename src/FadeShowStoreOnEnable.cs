/*
 * Calls InGameStore.FakeShow each time this object is enabled.
 */
using UnityEngine;

public class FadeShowStoreOnEnable : MonoBehaviour {

	void OnEnable()
	{
		InGameStore.FakeShow();
	}
}
