/*
 * The app's singleton. Its ArLayer is the layer bound to the _arController instance asset (the
 * device binding picks it by session type); until that layer is available ArLayer is null. Once it
 * is, ArLayer is set and AppIsInitialized is raised.
 */
using System;
using UnityEngine;

public class AppController : MonoSingleton<AppController>
{
	public static event Action AppIsInitialized;

	[SerializeField]
	private LooseInstanceARLayer _arController;

	public ARLayer ArLayer { get; private set; }

	private void Start()
	{
		_arController.OnInstanceAvailable(Initialize);
	}

	private void Initialize(ARLayer layer)
	{
		ArLayer = layer;

		if (AppIsInitialized != null)
			AppIsInitialized();
	}
}
