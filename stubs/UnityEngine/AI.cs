// Stand-in for Unity's UnityEngine.AI: a NavMeshAgent that moves straight toward its destination at its speed each frame, and a NavMesh made of
// the tops of the colliders the host marks (StandIn.NavMeshSurfaces), where without any the whole ground counts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
	/// <summary>
	/// Each agent joins a shared static list when it is constructed; the engine's per-frame module
	/// update ticks that list and its reset hook empties it, as it empties NavMesh's surface list.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		private static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

		private float m_Speed = 3.5f;
		private float m_AngularSpeed = 120f;
		private float m_Acceleration = 8f;
		private float m_StoppingDistance;
		private int m_AvoidancePriority = 50;
		[NonSerialized] private Vector3 m_Destination;
		[NonSerialized] private bool m_HasPath;
		[NonSerialized] private Vector3 m_Velocity;

		static NavMeshAgent()
		{
			Engine.s_ModuleUpdate += Tick;
			Engine.s_Reset += () => s_Agents.Clear();
		}

		public NavMeshAgent() { s_Agents.Add(this); }

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		/// <summary>
		/// Stored only: agents move at full speed from their first frame, where Unity's speed up
		/// toward it at this rate.
		/// </summary>
		public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		/// <summary>
		/// Always false here; Unity reports true while a path is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		public bool hasPath { get { return m_HasPath; } }
		public bool isOnNavMesh { get { return isActiveAndEnabled && !m_GameObject.IsRootAsset; } }
		public Vector3 destination { get { return m_HasPath ? m_Destination : transform.position; } set { SetDestination(value); } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public void ResetPath()
		{
			if (!isOnNavMesh)
			{
				Debug.LogError("\"ResetPath\" can only be called on an active agent that has been placed on a NavMesh.");
				return;
			}
			m_HasPath = false;
		}

		// Moves each active agent straight at its speed, turning its yaw toward the movement at its angular speed; it stops within stoppingDistance.
		private static void Tick(float dt)
		{
			foreach (NavMeshAgent a in s_Agents.ToList())
			{
				if (a.m_Destroyed) { s_Agents.Remove(a); continue; }
				if (a.m_GameObject == null || a.m_GameObject.IsRootAsset) continue;
				if (!a.isActiveAndEnabled)
				{
					a.m_HasPath = false;
					a.m_Velocity = Vector3.zero;
					continue;
				}
				if (dt > 0f) a.Move(dt);
			}
		}

		private void Move(float dt)
		{
			Transform t = transform;
			Vector3 position = t.position;
			float distance = m_HasPath ? Vector3.Distance(position, m_Destination) : 0f;
			if (!m_HasPath || distance <= m_StoppingDistance || distance < 1e-5f || m_Speed <= 0f)
			{
				m_Velocity = Vector3.zero;
				return;
			}
			Vector3 direction = (m_Destination - position) / distance;
			Vector3 next = m_Speed * dt >= distance ? m_Destination : position + direction * (m_Speed * dt);
			t.position = next;
			m_Velocity = Vector3.Distance(next, m_Destination) <= m_StoppingDistance ? Vector3.zero : direction * m_Speed;
			Vector3 flat = new Vector3(direction.x, 0f, direction.z);
			if (flat.sqrMagnitude > 1e-8f) t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * dt);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		internal static readonly List<Collider> s_Surfaces = new List<Collider>();

		static NavMesh() { Engine.s_Reset += () => s_Surfaces.Clear(); }

		// The nearest point on the top of a marked collider within maxDistance, for any area but none; with none marked (or all of
		// them destroyed with their scene), the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			s_Surfaces.RemoveAll(c => c.m_Destroyed);
			Vector3 nearest = s_Surfaces.Count > 0 ? Vector3.positiveInfinity : sourcePosition;
			foreach (Collider c in s_Surfaces)
			{
				if (!c.Live) continue;
				Vector3 p = c.ClosestPoint(new Vector3(sourcePosition.x, c.bounds.max.y, sourcePosition.z));
				if ((p - sourcePosition).sqrMagnitude < (nearest - sourcePosition).sqrMagnitude) nearest = p;
			}
			float distance = Vector3.Distance(nearest, sourcePosition);
			if (areaMask == 0 || float.IsInfinity(distance) || distance > maxDistance)
			{
				hit.position = hit.normal = Vector3.positiveInfinity;
				hit.distance = float.PositiveInfinity;
				return false;
			}
			hit.position = nearest;
			hit.normal = Vector3.up;
			hit.distance = distance;
			hit.hit = true;
			return true;
		}
	}
}
