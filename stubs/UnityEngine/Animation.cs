// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimationClip, AnimatorStateInfo and StateMachineBehaviour: parameters, layer weights and look-at goals are kept; no state machine runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Animators join a shared static registry that the engine's module update walks for the IK
	/// pass and its reset hook empties; parameters live in per-instance tables keyed by hash.
	/// </summary>
	public class Animator : Behaviour
	{
		private static readonly List<Animator> s_Animators = new List<Animator>();
		private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		private static uint[] s_Crc;

		private RuntimeAnimatorController m_Controller;
		private bool m_ApplyRootMotion = true;
		[NonSerialized] private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		[NonSerialized] private Dictionary<int, float> m_FloatVelocities = new Dictionary<int, float>();
		[NonSerialized] private Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		[NonSerialized] private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		[NonSerialized] private HashSet<int> m_Triggers = new HashSet<int>();
		[NonSerialized] private Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		[NonSerialized] internal List<int> m_TriggerLog = new List<int>();
		[NonSerialized] internal Vector3 m_LookAtPosition;
		[NonSerialized] internal float m_LookAtWeight;

		static Animator()
		{
			Engine.s_ModuleUpdate += IKPass;
			Engine.s_Reset += () => s_Animators.Clear();
		}

		public Animator() { s_Animators.Add(this); }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				if (ReferenceEquals(m_Controller, value)) return;
				m_Controller = value;
				m_Floats.Clear();
				m_FloatVelocities.Clear();
				m_Ints.Clear();
				m_Bools.Clear();
				m_Triggers.Clear();
				m_LayerWeights.Clear();
			}
		}

		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }

		public static int StringToHash(string name)
		{
			if (s_Crc == null)
			{
				uint[] table = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[i] = c;
				}
				s_Crc = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name ?? "") crc = s_Crc[(crc ^ (byte)ch) & 0xFF] ^ (crc >> 8);
			int hash = (int)~crc;
			s_Names[hash] = name ?? "";
			return hash;
		}

		internal static string NameOf(int hash) { return s_Names.TryGetValue(hash, out string n) ? n : hash.ToString(); }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		/// <summary>
		/// A trigger stays set until ResetTrigger, because nothing here consumes it; Unity clears a
		/// trigger when a transition uses it.
		/// </summary>
		public void SetTrigger(int id) { m_Triggers.Add(id); m_TriggerLog.Add(id); }
		public void ResetTrigger(int id) { m_Triggers.Remove(id); }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return m_Bools.TryGetValue(id, out bool b) ? b : m_Triggers.Contains(id); }

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_Floats[id] = value; m_FloatVelocities.Remove(id); }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			m_FloatVelocities.TryGetValue(id, out float velocity);
			float current = GetFloat(id);
			m_Floats[id] = dampTime > 0f ? Mathf.SmoothDamp(current, value, ref velocity, dampTime, float.PositiveInfinity, deltaTime) : value;
			m_FloatVelocities[id] = velocity;
		}
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return m_Floats.TryGetValue(id, out float f) ? f : 0f; }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return m_Ints.TryGetValue(id, out int i) ? i : 0; }

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return m_LayerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }

		public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }
		/// <summary>
		/// Only the overall weight is kept; the body, head, eyes and clamp weights are ignored,
		/// though Unity applies them.
		/// </summary>
		public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { m_LookAtWeight = Mathf.Clamp01(weight); }

		// The IK pass after Update: OnAnimatorIK(layer 0) on the scripts beside each playing Animator.
		private static void IKPass(float dt)
		{
			foreach (Animator a in s_Animators.ToList())
			{
				if (a.m_Destroyed) { s_Animators.Remove(a); continue; }
				GameObject go = a.m_GameObject;
				if (go == null || go.IsRootAsset || !a.enabled || !go.activeInHierarchy || a.m_Controller == null) continue;
				foreach (Component c in go.m_Components.ToList())
				{
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && mb.enabled && Engine.FindMethod(mb.GetType(), "OnAnimatorIK") != null)
						Engine.Send(mb, "OnAnimatorIK", 0);
				}
			}
		}
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_Clips = new AnimationClip[0];

		protected internal RuntimeAnimatorController() { }
	}

	public class AnimationClip : Object
	{
		internal float m_Length = 1f;

		public AnimationClip() { }

		public float length { get { return m_Length; } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_ShortNameHash, m_FullPathHash;
		internal float m_NormalizedTime, m_Length;
		internal bool m_Loop;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
