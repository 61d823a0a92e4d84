// Stand-in for the Unity engine's Animator and particle emitters (engine not available here): clips are art, each taken to last one second.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length;
		public bool loop;
	}

	public class Animator : Behaviour
	{
		// Every state's clip is taken to last this long (seconds).
		public const float ClipLength = 1f;
		public float speed = 1f;

		public void SetBool(string name, bool value)
		{
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { length = ClipLength, loop = false };
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
