/*
 * Plays UI sounds and music through two channels. A request by enum is stored in a static slot,
 * and the next Update of the live SoundManager plays it on that component's own AudioSource. A
 * request by clip plays at once on the player source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public AudioClip clickSound;
    static private AudioSource audioSource;
    public AudioSource playerSource;
    static AudioSource s_playerSource;

    public AudioClip backgroundMusicBuild;
    public AudioClip backgroundMusicGame;
    public AudioClip gameover;
    /// <summary>
    /// -1 means nothing is queued. A second PlaySound in the same frame overwrites the first, so
    /// only the last request plays.
    /// </summary>
    static int audioToPlay = -1;
    void Start() {
        audioSource = audio;
        s_playerSource = playerSource;
        PlaySound(eAudioSounds.BUILD);
    }

	void Update () {
	    if(audioToPlay != -1){
        switch(audioToPlay) {
            case (int)eAudioSounds.CLICK:
            audio.PlayOneShot(clickSound);
            break;
            case (int)eAudioSounds.BUILD:
            audio.volume = 1.0f;
            audio.clip = backgroundMusicBuild;
            audio.Play();
                break;
            case (int)eAudioSounds.GAME:
                audio.volume = 0.3f;
                audio.clip = backgroundMusicGame;
                audio.Play();
                break;
            case (int)eAudioSounds.GAME_OVER:
                audio.volume = 1.0f;
                audio.PlayOneShot(gameover);
                break;
        }
        }
        // The slot is cleared every frame after the switch, so each request plays once.
        audioToPlay = -1;
	}
    static public void PlaySound(eAudioSounds s) {
        audioToPlay = (int)s;
    }

    static public void PlaySound(AudioClip s) {
        if(s_playerSource != null && s != null) {
            s_playerSource.PlayOneShot(s);
        }
    }

}
