// Builds the camp-guide Menu scene in code as its scene file would: the UI hierarchy opens the main dialog, whose choices load the modes through their SceneLoaders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MenuScene
{
	public const string Name = "Menu";

	public static void Build()
	{
		// Assets the scene references.
		UIDialogEvent mainDialog = Kit.Asset<UIDialogEvent>("CampGuideMain");
		UIEvent close = Kit.Asset<UIEvent>("CampGuideMainClose");
		CanvasSceneTransition transition = TransitionPrefab();

		GameObject ui = IslandScene.BuildCanvas("UI");
		GameObject hierarchy = Kit.UI("UIHierarchy", ui.transform);
		Kit.Add<UIHierarchyRoot>(hierarchy, "_startEvents", new UIEvent[] { mainDialog });
		Kit.Add<UIHierarchyNode>(Kit.UI("Node - CampGuideMain", hierarchy.transform), "_dialogEvent", mainDialog, "_defaultCloseEvent", close);

		// The dialog waits shrunk and closed until its node opens it.
		GameObject dialog = Kit.UI("CampGuideMainDialog", ui.transform, typeof(DefaultDialogOpener), typeof(DefaultDialogCloser));
		dialog.transform.localScale = Vector3.zero;
		dialog.GetComponent<CanvasGroup>().interactable = false;
		Kit.Add<UIDialog>(dialog, "_dialog", mainDialog);
		CampGuideMainDialog main = Kit.Add<CampGuideMainDialog>(dialog, "_islandLoader", Loader(IslandScene.Name, transition),
			"_amigosLoader", Loader("Amigos", transition), "_musicalMatesLoader", Loader("MusicalMates", transition),
			"_islandLoadStatistic", Kit.Asset<AchievementStatistic>("IslandLoads"), "_amigosLoadStatistic", Kit.Asset<AchievementStatistic>("AmigosLoads"),
			"_musicalMatesLoadStatistic", Kit.Asset<AchievementStatistic>("MusicalMatesLoads"), "_sceneLoadStatistic", Kit.Asset<AchievementStatistic>("SceneLoads"),
			"_closeRaise", close);
		Choice(dialog.transform, IslandScene.Name, () => main.OnIslandButtonClicked(false));
		Choice(dialog.transform, "Amigos", () => main.OnAmigosButtonClicked(false));
		Choice(dialog.transform, "MusicalMates", () => main.OnMusicalMatesClicked(false));
		Choice(dialog.transform, IslandScene.Name + " AR", () => main.OnIslandButtonClicked(true));
		Choice(dialog.transform, "Amigos AR", () => main.OnAmigosButtonClicked(true));
		Choice(dialog.transform, "MusicalMates AR", () => main.OnMusicalMatesClicked(true));
	}

	private static SceneLoader Loader(string scene, SceneTransitionBase transition)
	{
		return Kit.Asset<SceneLoader>(scene + " SceneLoader", "_scenes", new[] { scene }, "_transitionPrefab", transition);
	}

	// A choice button; its click calls the dialog as the scene file's persistent call does.
	private static void Choice(Transform parent, string label, UnityAction onClick)
	{
		GameObject button = Kit.UI(label + "Button", parent, typeof(Image), typeof(Button));
		Kit.UI("Label", button.transform, typeof(Text)).GetComponent<Text>().text = label;
		button.GetComponent<Button>().onClick.AddListener(onClick);
	}

	// The transition prefab: a canvas that fades in over the screen while the scenes load.
	private static CanvasSceneTransition TransitionPrefab()
	{
		GameObject prefab = StandIn.Prefab("CanvasSceneTransition", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup));
		CanvasGroup fill = Kit.UI("Fill", prefab.transform, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		return Kit.Add<CanvasSceneTransition>(prefab, "_canvasGroup", prefab.GetComponent<CanvasGroup>(), "_fillCanvasGroup", fill);
	}
}
