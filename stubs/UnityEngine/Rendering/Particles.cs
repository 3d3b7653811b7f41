// Stand-in for Unity's ParticleSystem: play state, emission (rate and bursts) and particle lifetimes in game time, playOnAwake and stopAction; particles are counted, not drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3 }

	public sealed class ParticleSystem : Component
	{
		private static readonly List<ParticleSystem> s_Systems = new List<ParticleSystem>();
		/// <summary>
		/// Burst chances are drawn from one generator shared by all systems and reseeded with 0 on
		/// reset, so a run repeats exactly, unlike Unity, where each system has its own random
		/// seed.
		/// </summary>
		private static System.Random s_Random = new System.Random(0);

		static ParticleSystem()
		{
			Engine.s_ModuleUpdate += Tick;
			Engine.s_Reset += () => { s_Systems.Clear(); s_Random = new System.Random(0); };
		}

		// Settings, carried by prefab copies.
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private bool m_PlayOnAwake = true;
		private MinMaxCurve m_StartLifetime = 5f;
		private float m_SimulationSpeed = 1f;
		private int m_MaxParticles = 1000;
		private ParticleSystemStopAction m_StopAction;
		private bool m_EmissionEnabled = true;
		private MinMaxCurve m_RateOverTime = 10f;
		private Burst[] m_Bursts = new Burst[0];

		// Run state.
		[NonSerialized] private bool m_Playing, m_Emitting, m_Paused, m_Active;
		[NonSerialized] private float m_Time, m_EmitDebt;
		// The remaining life of each live particle.
		[NonSerialized] private List<float> m_Particles = new List<float>();

		private ParticleSystem() { s_Systems.Add(this); }

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying { get { Sync(); return m_Playing && !m_Paused; } }
		public bool isEmitting { get { Sync(); return m_Playing && m_Emitting && !m_Paused; } }
		public int particleCount { get { Sync(); return m_Particles.Count; } }

		private IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem ps in Family(withChildren)) ps.PlayOne(); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (ParticleSystem ps in Family(withChildren)) ps.StopOne(stopBehavior); }

		/// <summary>
		/// Only the lifetime is used: position, velocity, size and colour are ignored, unlike
		/// Unity. The particle is dropped if the system is inactive, is already at its particle
		/// limit, or the lifetime is zero or less.
		/// </summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			Sync();
			Spawn(lifetime);
		}

		private void Spawn(float lifetime)
		{
			if (m_Active && m_Particles.Count < m_MaxParticles && lifetime > 0f) m_Particles.Add(lifetime);
		}

		private void PlayOne()
		{
			Sync();
			if (!m_Active) return;
			if (m_Paused)
			{
				m_Paused = false;
				if (m_Playing) return;
			}
			if (m_Playing && m_Emitting) return;
			m_Time = 0f;
			m_EmitDebt = 0f;
			m_Playing = m_Emitting = true;
		}

		private void StopOne(ParticleSystemStopBehavior behavior)
		{
			Sync();
			m_Paused = false;
			if (behavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_Particles.Clear();
			if (!m_Playing) return;
			m_Emitting = false;
			if (m_Particles.Count == 0) Finish();
		}

		// Notices activation changes: an object becoming active plays a playOnAwake system, one becoming inactive stops and clears it.
		private void Sync()
		{
			GameObject go = gameObject;
			bool active = !m_Destroyed && go != null && !go.IsRootAsset && go.activeInHierarchy && Engine.s_Loading == 0;
			if (active == m_Active) return;
			m_Active = active;
			if (active)
			{
				if (m_PlayOnAwake) PlayOne();
				return;
			}
			m_Playing = m_Emitting = m_Paused = false;
			m_Particles.Clear();
			m_Time = 0f;
		}

		private static void Tick(float dt)
		{
			s_Systems.RemoveAll(ps => ps.m_Destroyed);
			foreach (ParticleSystem ps in s_Systems.ToArray())
			{
				if (ps.m_Destroyed) continue;
				ps.Sync();
				if (ps.m_Active && !ps.m_Paused) ps.Step(dt * ps.m_SimulationSpeed);
			}
		}

		private void Step(float dt)
		{
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				m_Particles[i] -= dt;
				if (m_Particles[i] <= 0f) m_Particles.RemoveAt(i);
			}
			if (m_Playing && m_Emitting)
			{
				float t1 = m_Time + dt;
				if (t1 < m_Duration)
				{
					EmitBetween(m_Time, t1);
					m_Time = t1;
				}
				else if (!m_Loop)
				{
					EmitBetween(m_Time, m_Duration);
					m_Time = m_Duration;
					m_Emitting = false;
				}
				else
				{
					EmitBetween(m_Time, m_Duration);
					for (t1 -= m_Duration; t1 >= m_Duration; t1 -= m_Duration) EmitBetween(0f, m_Duration);
					EmitBetween(0f, t1);
					m_Time = t1;
				}
			}
			if (m_Playing && !m_Emitting && m_Particles.Count == 0) Finish();
		}

		// Emits what the rate and the bursts give in the part [from, to) of a cycle.
		private void EmitBetween(float from, float to)
		{
			if (!m_EmissionEnabled) return;
			// Only the constant part of the rate, start lifetime and burst count is read, so a
			// value that Unity would take from a curve or a random range is always that constant
			// here.
			m_EmitDebt += Mathf.Max(0f, m_RateOverTime.m_Constant) * (to - from);
			int count = Mathf.FloorToInt(m_EmitDebt);
			m_EmitDebt -= count;
			foreach (Burst b in m_Bursts)
			{
				int cycles = b.repeatInterval <= 0f ? 1 : b.cycleCount <= 0 ? int.MaxValue : b.cycleCount;
				int first = b.repeatInterval > 0f ? Math.Max(0, Mathf.CeilToInt((from - b.time) / b.repeatInterval)) : 0;
				for (int k = first; k < cycles; k++)
				{
					float at = b.time + k * b.repeatInterval;
					if (at >= to) break;
					if (at >= from && s_Random.NextDouble() < b.probability) count += Mathf.RoundToInt(b.count.m_Constant);
				}
			}
			for (int i = 0; i < count; i++) Spawn(m_StartLifetime.m_Constant);
		}

		private void Finish()
		{
			m_Playing = m_Emitting = m_Paused = false;
			m_Time = 0f;
			switch (m_StopAction)
			{
				case ParticleSystemStopAction.Disable: gameObject.SetActive(false); break;
				case ParticleSystemStopAction.Destroy: Destroy(gameObject); break;
				case ParticleSystemStopAction.Callback:
					foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnParticleSystemStopped", null);
					break;
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }

			public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = Mathf.Max(0.05f, value); } }
			public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
			public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
			public ParticleSystemStopAction stopAction { get { return m_System.m_StopAction; } set { m_System.m_StopAction = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }

			public Burst GetBurst(int index) { return m_System.m_Bursts[index]; }
			public void SetBurst(int index, Burst burst) { m_System.m_Bursts[index] = burst; }
			public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts.Length); }
			public void SetBursts(Burst[] bursts, int size) { m_System.m_Bursts = bursts.Take(size).ToArray(); }
		}

		[Serializable]
		public struct Burst
		{
			private float m_Time;
			private MinMaxCurve m_Count;
			// Stored off by one and inverted, so that a default Burst fires once, surely.
			private int m_ExtraCycles;
			private float m_RepeatInterval;
			private float m_SkipChance;

			public Burst(float _time, short _count) : this(_time, (MinMaxCurve)_count) { }
			public Burst(float _time, MinMaxCurve _count) : this(_time, _count, 1, 0.01f) { }

			public Burst(float _time, MinMaxCurve _count, int _cycleCount, float _repeatInterval)
			{
				m_Time = _time;
				m_Count = _count;
				m_ExtraCycles = _cycleCount - 1;
				m_RepeatInterval = _repeatInterval;
				m_SkipChance = 0f;
			}

			public float time { get { return m_Time; } set { m_Time = value; } }
			public MinMaxCurve count { get { return m_Count; } set { m_Count = value; } }
			public int cycleCount { get { return m_ExtraCycles + 1; } set { m_ExtraCycles = value - 1; } }
			public float repeatInterval { get { return m_RepeatInterval; } set { m_RepeatInterval = value; } }
			public float probability { get { return 1f - m_SkipChance; } set { m_SkipChance = 1f - Mathf.Clamp01(value); } }
		}

		[Serializable]
		public struct MinMaxCurve
		{
			// Constant mode only: the value is the same at every time.
			internal float m_Constant;

			public MinMaxCurve(float constant) { m_Constant = constant; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
