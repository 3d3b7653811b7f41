/*
 * Component whose Start and Update bodies are empty.
 */
using DG.Tweening;
using UnityEngine;

public class GlobalTweens : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
