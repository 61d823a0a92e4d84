// Stand-in for the Unity engine's AudioSource, AudioClip and AudioListener (engine not available here): play and stop are recorded, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; clips are art, so a blank one lasts one second.
		public float length = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		// What was played and stopped, oldest first, e.g. "Play music on SoundManager".
		public static readonly List<string> History = new List<string>();
		static readonly HashSet<AudioSource> s_Woken = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float startTime;
		float oneShotsEnd = float.NegativeInfinity;

		// Playing the clip (until Stop, or until it has run its length unless it loops) or a one-shot.
		public bool isPlaying
		{
			get
			{
				Wake();
				float now = Time.time;
				bool main = playing && clip != null && (loop || now < startTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
				return main || now < oneShotsEnd;
			}
		}

		// The first time the source is seen enabled on an active object it plays if playOnAwake.
		internal void Wake()
		{
			if (!enabled || !gameObject.activeInHierarchy || !s_Woken.Add(this))
			{
				return;
			}
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		void Record(string what, AudioClip c)
		{
			History.Add(what + " " + (c != null ? c.name : "(no clip)") + " on " + gameObject.name);
			if (History.Count > 500)
			{
				History.RemoveAt(0);
			}
		}

		public void Play()
		{
			s_Woken.Add(this);
			playing = true;
			startTime = Time.time;
			Record("Play", clip);
		}

		public void Stop()
		{
			playing = false;
			oneShotsEnd = float.NegativeInfinity;
			Record("Stop", clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null)
			{
				return;
			}
			oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length);
			Record("PlayOneShot", clip);
		}
	}
}
