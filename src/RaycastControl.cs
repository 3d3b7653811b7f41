/*
 * Answers the ground questions of the island: whether a ray hits the island or the water, whether
 * a point lies near the NavMesh or a road, and the closest NavMesh position to a point. The island,
 * the water and the roads are the colliders on their layers; the NavMesh is the engine's.
 */
using UnityEngine;
using UnityEngine.AI;

public class RaycastControl : MonoSingleton<RaycastControl>
{
	[SerializeField]
	private LayerMask _islandMask;

	[SerializeField]
	private LayerMask _waterMask;

	[SerializeField]
	private LayerMask _navRoadMask;

	public RayCastResult CheckIfAboveIsland(Vector3 origin, Vector3 direction)
	{
		return Cast(origin, direction, _islandMask);
	}

	public RayCastResult CheckIfAboveWater(Vector3 origin, Vector3 direction)
	{
		return Cast(origin, direction, _waterMask);
	}

	public RayCastResult CheckIfCloseToNavMesh(Vector3 position, float maxDistance)
	{
		NavMeshHit hit;
		if (NavMesh.SamplePosition(position, out hit, maxDistance, NavMesh.AllAreas))
		{
			return new RayCastResult(true, hit.position);
		}
		return new RayCastResult(false, Vector3.zero);
	}

	public RayCastResult CheckIfCloseToNavRoad(Vector3 position, float radius)
	{
		Collider[] roads = Physics.OverlapSphere(position, radius, _navRoadMask);
		if (roads.Length > 0)
		{
			return new RayCastResult(true, roads[0].ClosestPoint(position));
		}
		return new RayCastResult(false, Vector3.zero);
	}

	// Without NavMesh within maxDistance: the position itself, or Vector3.zero when fallbackToPosition is off.
	public Vector3 GetClosestNavmeshPosition(Vector3 position, float maxDistance, bool fallbackToPosition)
	{
		RayCastResult result = CheckIfCloseToNavMesh(position, maxDistance);
		return result.TargetHit || !fallbackToPosition ? result.Point : position;
	}

	private static RayCastResult Cast(Vector3 origin, Vector3 direction, LayerMask mask)
	{
		RaycastHit hit;
		if (Physics.Raycast(origin, direction, out hit, Mathf.Infinity, mask))
		{
			return new RayCastResult(true, hit.point);
		}
		return new RayCastResult(false, Vector3.zero);
	}
}
