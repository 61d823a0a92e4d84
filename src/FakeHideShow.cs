/*
 * Keeps calling InGameStore.FakeShow while enabled, and calls FakeHide on disable.
 */
using UnityEngine;

public class FakeHideShow : MonoBehaviour {

	void OnEnable()
	{
		InGameStore.FakeShow();
	}

	void Update()
	{
		InGameStore.FakeShow();
	}

	void OnDisable()
	{
		InGameStore.FakeHide();
	}
}
