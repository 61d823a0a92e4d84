using UnityEngine;

/// <summary>
/// Sits on the object named "FPS"; fGameRunTime is the time the current game has run.
/// </summary>
public class FPSStorage : MonoBehaviour
{
	public float fGameRunTime = 0f;
	bool bGameRunning = false;

	void OnEnable()
	{
		GlobalManager.gameStarted += GameStarted;
		GlobalManager.gameEnded += GameEnded;
	}

	void OnDisable()
	{
		GlobalManager.gameStarted -= GameStarted;
		GlobalManager.gameEnded -= GameEnded;
	}

	void GameStarted(int nTier)
	{
		fGameRunTime = 0f;
		bGameRunning = true;
	}

	void GameEnded()
	{
		bGameRunning = false;
	}

	void Update()
	{
		if (bGameRunning)
			fGameRunTime += Time.deltaTime;
	}
}
