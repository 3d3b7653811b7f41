/*
 * Base for the phase flows that GameController stops and starts on phase changes.
 */
using UnityEngine;

public abstract class PhaseFlowController : MonoBehaviour
{
	protected bool _active;

	public abstract void StartFlow();

	public abstract void StopFlow();
}
