/*
 * Destroys its game object when GlobalManager raises gameEnded, listening only while the component
 * is enabled.
 */
using UnityEngine;

public class RemotePlayerController : MonoBehaviour
{
	void SubscribeEvents()
	{
		GlobalManager.gameEnded += GameOver;
	}
	
	void UnsubscribeEvents()
	{
		GlobalManager.gameEnded -= GameOver;
	}
	
	void OnEnable()
	{
		SubscribeEvents();
	}
	
	void OnDisable()
	{
		UnsubscribeEvents();
	}

	void GameOver()
	{
		Destroy(gameObject);
	}
}
