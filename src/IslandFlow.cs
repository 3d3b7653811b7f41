/*
 * Starts and stops the island phase. StartFlow shows the game container and calls Setup on each
 * registered attachment, then each activity, then each NPC. It then enables the grab logic, runs
 * the pre-connectors in ascending Round order, sets the AR layer to its default scale and marks
 * the island as initialised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandFlow : PhaseFlowController {

	[SerializeField]
	ActivityManager _activityManager;
	[SerializeField]
	ObjectGrabLogic _objectGrabLogic;

	public override void StartFlow()
	{
		Debug.Log("IslandFlow Started");

		_active = true;
		MonoSingleton<GameController>.Instance.GameContainer.SetActive(true);

		for (int i = 0; i < MonoSingleton<DataManager>.Instance.Attachments.Count; i++)
		{
			MonoSingleton<DataManager>.Instance.Attachments[i].Setup();
		}

		for (int i = 0; i < MonoSingleton<DataManager>.Instance.Activities.Count; i++) {
			MonoSingleton<DataManager>.Instance.Activities [i].Setup ();
		}

		for (int i = 0; i < MonoSingleton<DataManager>.Instance.IslandNPCs.Count; i++) {
			MonoSingleton<DataManager>.Instance.IslandNPCs[i].Setup ();
		}

		_objectGrabLogic.SetActive(true);

		// PRECONNECT INIT
		int amountToRun = 0, round = 0;
		// Each pass runs the pre-connectors whose Round equals the current round, so round 0 runs
		// before round 1; the loop ends when the number run equals the total count.
		while( amountToRun != MonoSingleton<DataManager>.Instance.AttachPreConnectors.Count)
		{
			for (var i = 0; i < MonoSingleton<DataManager>.Instance.AttachPreConnectors.Count; i++)
			{
				if(round == MonoSingleton<DataManager>.Instance.AttachPreConnectors[i].Round)
				{
					MonoSingleton<DataManager>.Instance.AttachPreConnectors[i].Run(true);
					amountToRun++;
				}
			}
			round++;
		}

		MonoSingleton<AppController>.Instance.ArLayer.IntroScaling = ARLayer.DefaultScale;
		MonoSingleton<GameController>.Instance.IslandInitialised = true;
	}

    private IEnumerator IntroScaleUp() {
        yield return new WaitForSeconds(0.1f);
        float progress = 0;
        while (progress < 1) {
            // At 0.75 per second the scale-up takes about 1.33 seconds, after the first 0.1-second
            // wait.
            progress += Time.deltaTime * 0.75f;
            progress = Mathf.Clamp01(progress);
            MonoSingleton<AppController>.Instance.ArLayer.IntroScaling = Mathf.SmoothStep(ARLayer.IntroStartScale, ARLayer.DefaultScale, progress);
            yield return null;
        }
    }

    public override void StopFlow()
	{
		_active = false;
		_objectGrabLogic.SetActive(false);
	}

}
