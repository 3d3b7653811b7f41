// The stand-in engine's NavMesh control for a host or a test: the colliders whose tops make the NavMesh, as a bake would.
using UnityEngine.AI;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// Replaces the NavMesh surfaces; with none (after Reset), every point counts as NavMesh.
		public static void NavMeshSurfaces(params Collider[] surfaces)
		{
			NavMesh.s_Surfaces.Clear();
			NavMesh.s_Surfaces.AddRange(surfaces);
		}
	}
}
