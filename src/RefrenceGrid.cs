/*
 * Declares a component whose Start and Update bodies are empty, so it has no effect.
 */
using UnityEngine;

public class RefrenceGrid : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
