// The stand-in engine's animation controls for a host or a test: build clips, controllers and state infos, read what the game set on an Animator.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class StandIn
	{
		public static AnimationClip AnimClip(string name, float length)
		{
			return new AnimationClip { name = name, m_Length = length };
		}

		public static RuntimeAnimatorController AnimatorController(string name, params AnimationClip[] clips)
		{
			return new RuntimeAnimatorController { name = name, m_Clips = clips ?? new AnimationClip[0] };
		}

		// A state as the engine hands it to a StateMachineBehaviour; the full path is "Base Layer.<name>".
		public static AnimatorStateInfo StateInfo(string name, float normalizedTime = 0f, float length = 1f, bool loop = false)
		{
			return new AnimatorStateInfo
			{
				m_ShortNameHash = Animator.StringToHash(name),
				m_FullPathHash = Animator.StringToHash("Base Layer." + name),
				m_NormalizedTime = normalizedTime,
				m_Length = length,
				m_Loop = loop
			};
		}

		// Every trigger set on the Animator, in order, including those reset since.
		public static List<string> Triggers(Animator animator) { return animator.m_TriggerLog.Select(Animator.NameOf).ToList(); }

		public static Vector3 LookAtPosition(Animator animator) { return animator.m_LookAtPosition; }

		public static float LookAtWeight(Animator animator) { return animator.m_LookAtWeight; }
	}
}
