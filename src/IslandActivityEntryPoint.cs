/*
 * Marks an extra entry position, drawn as a green wire sphere.
 */
using UnityEngine;
public class IslandActivityEntryPoint : MonoBehaviour
{	
	private void OnDrawGizmos () 
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere( transform.position, 1.0f );
	}
}
