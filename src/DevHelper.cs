/*
 * Editor-only shortcuts. C tries a conversation around the configured NPC, and V and B call
 * CoverScreen with true and false.
 */
using UnityEngine;

public class DevHelper : MonoBehaviour
{
	[SerializeField]
	private IslandNPC _conversationStarter;

	private void Start()
	{
	}

	private void Update()
	{
		// Application.isEditor is false in builds, so none of the keys work there.
		if (!Application.isEditor)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			MonoSingleton<ActivityManager>.Instance.TryStartNPCConversation(_conversationStarter);
		}
		if (Input.GetKeyDown(KeyCode.V))
		{
			MonoSingleton<AppController>.Instance.ArLayer.ScreenTransition.CoverScreen(true, 1f);
		}
		if (Input.GetKeyDown(KeyCode.B))
		{
			MonoSingleton<AppController>.Instance.ArLayer.ScreenTransition.CoverScreen(false, 1f);
		}
	}
}
