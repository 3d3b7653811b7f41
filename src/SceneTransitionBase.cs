using System;
using UnityEngine;

/// <summary>
/// Use animator transition, particle transition or UI transition.
/// </summary>
public abstract class SceneTransitionBase : MonoBehaviour
{
	#region Methods

	/// <summary>
	/// Hides the screen or covers it up with a transition.
	/// </summary>
	/// <param name="onHideFinished">Called when finished.</param>
	public abstract void HideScreen(Action onHideFinished);

	/// <summary>
	/// Shows a screen (again) and removes the transition.
	/// </summary>
	/// <param name="onShowFinished">Called when finished.</param>
	public abstract void ShowScreen(Action onShowFinished);
	#endregion
}
