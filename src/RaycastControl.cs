/*
 * Answers the ground questions of the island: whether a ray hits the island or the water, whether
 * a point lies near the NavMesh or a road, and the closest NavMesh position to a point.
 */
using UnityEngine;

public class RaycastControl : MonoSingleton<RaycastControl>
{
	public RayCastResult CheckIfAboveIsland(Vector3 origin, Vector3 direction)
	{
		// TODO(issue 3): cast against the island; until then nothing is hit.
		return new RayCastResult(false, Vector3.zero);
	}

	public RayCastResult CheckIfAboveWater(Vector3 origin, Vector3 direction)
	{
		// TODO(issue 3): cast against the water; until then nothing is hit.
		return new RayCastResult(false, Vector3.zero);
	}

	public RayCastResult CheckIfCloseToNavMesh(Vector3 position, float maxDistance)
	{
		// TODO(issue 3): look for the NavMesh within maxDistance; until then none is found.
		return new RayCastResult(false, Vector3.zero);
	}

	public RayCastResult CheckIfCloseToNavRoad(Vector3 position, float radius)
	{
		// TODO(issue 3): look for a road within radius; until then none is found.
		return new RayCastResult(false, Vector3.zero);
	}

	public Vector3 GetClosestNavmeshPosition(Vector3 position, float maxDistance, bool fallbackToPosition)
	{
		// TODO(issue 3): find the closest NavMesh position; until then the position itself.
		return position;
	}
}
