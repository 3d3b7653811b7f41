/*
 * Forwards each Unity OnGUI pass to the sibling Reporter component's drawing.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	Reporter reporter;

	private void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
