// Stand-in for the Unity engine's Animator, legacy Animation and particle emitters (engine not available here): states and flags are kept, clips are art.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float length;
		public float normalizedTime;
		public bool loop;
		public int nameHash;

		public bool IsName(string name)
		{
			return this.name == name || (this.name != null && name.EndsWith("." + this.name));
		}
	}

	public class Animator : Behaviour
	{
		// Every state's clip is taken to last this long (seconds).
		public const float ClipLength = 1f;
		public float speed = 1f;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		HashSet<string> triggers = new HashSet<string>();
		string state = string.Empty;
		string next;
		float stateStart;

		internal override void ResetClone()
		{
			bools = new Dictionary<string, bool>(bools);
			floats = new Dictionary<string, float>(floats);
			ints = new Dictionary<string, int>(ints);
			triggers = new HashSet<string>(triggers);
		}

		// Deterministic 32-bit FNV-1a hash of the name.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
			{
				h = (h ^ c) * 16777619;
			}
			return (int)h;
		}

		// A bool turned on names the state the animator moves to next.
		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			if (value)
			{
				next = name;
			}
			else if (next == name)
			{
				next = null;
			}
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float v;
			return floats.TryGetValue(name, out v) ? v : 0f;
		}

		public void SetInteger(string name, int value)
		{
			ints[name] = value;
		}

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			next = name;
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(name);
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
			next = null;
			stateStart = Time.time - (normalizedTime > 0f ? normalizedTime * ClipLength / Mathf.Max(speed, 0.0001f) : 0f);
		}

		static AnimatorStateInfo Info(string name, float normalizedTime)
		{
			return new AnimatorStateInfo { name = name, length = ClipLength, normalizedTime = normalizedTime, loop = false, nameHash = StringToHash(name ?? string.Empty) };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return Info(state, (Time.time - stateStart) * speed / ClipLength);
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return Info(next ?? state, 0f);
		}
	}

	public class Animation : Behaviour
	{
		public string playing;

		public bool isPlaying
		{
			get { return playing != null; }
		}

		public bool Play()
		{
			playing = playing ?? string.Empty;
			return true;
		}

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			playing = animation;
		}

		public bool IsPlaying(string name)
		{
			return playing == name;
		}

		public void Stop()
		{
			playing = null;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount;

		public void Emit()
		{
			Emit(1);
		}

		public void Emit(int count)
		{
			particleCount += count;
		}

		public void ClearParticles()
		{
			particleCount = 0;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}
	}
}
