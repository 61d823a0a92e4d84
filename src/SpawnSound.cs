/*
 * Destroys its GameObject once the attached AudioSource stops playing.
 */
using UnityEngine;

public class SpawnSound : MonoBehaviour {

	void Update () {
        if(!audio.isPlaying) {
            Destroy(gameObject);

        }
	}
}
