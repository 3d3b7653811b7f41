// The player's hands on the island as the start builds it: pointing the phone selects, the reticle button taps and grabs with the UFO,
// the lock button and its hints, the sparkles, moving the island, and the small UI handlers.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static IslandLifeTests;

public class InteractionTests : GameTest
{
	private static Transform Island { get { return GameController.Instance.GameContainer.transform; } }

	private static Camera User { get { return AppController.Instance.ArLayer.UserCamera; } }

	private static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	// Moves the phone: the user camera back and up from the spot (or at the given place), looking at it; the selection settles in a few frames.
	private static void Point(Vector3 spot, Vector3? from = null)
	{
		User.transform.position = from ?? spot + new Vector3(0f, 3f, -5f);
		User.transform.LookAt(spot);
		StandIn.Run(0.3f);
	}

	private static void Point(Interactable target) { Point(target.Renderer.bounds.center); }

	[Fact]
	public void PointingSelectsTheSeenInteractableNearestTheScreenCentreAndTheTooltipNamesIt()
	{
		LoadIsland();
		// An interactable without a model is passed over, not the end of the search.
		Interactable bare = Kit.Add<Interactable>(Kit.Go("Bare", Island), "_clickable", true);
		GameObject hovered = null;
		Resources.FindObjectsOfTypeAll<GameEventGameObject>().Single(e => e.name == "OnInteractableHover").AddAction(bare, (sender, go) => hovered = go);
		IslandReticleBehaviour reticle = Object.FindObjectOfType<IslandReticleBehaviour>();
		InteractableHoverAlertDialog tooltip = Resources.FindObjectsOfTypeAll<InteractableHoverAlertDialog>().Single();
		Text name = tooltip.GetComponentInChildren<Text>(true);

		IslandNPC npc = NPC("Camper2");
		Point(npc.Interactable);
		Assert.Same(npc.gameObject, hovered);
		Assert.Equal(IslandReticleBehaviour.State.CanInteract, reticle.CurrentState);
		Assert.True(npc.Renderer.materials[npc.BodyMaterialIndex].GetShaderPassEnabled("Vertex"));
		Assert.True(tooltip.IsOpen);
		Assert.Equal("CAMPER2", name.text);

		Interactable hat = Find<Interactable>("SailorCap");
		Point(hat);
		Assert.Same(hat.gameObject, hovered);
		Assert.Same(GameController.Instance.SelectionMat, hat.Renderer.sharedMaterials[0]);
		Assert.False(npc.Renderer.materials[npc.BodyMaterialIndex].GetShaderPassEnabled("Vertex"));
		Assert.Equal("SAILORCAP", name.text);
		Point(Find<Interactable>("BoatRide"));
		Assert.Equal("BOATRIDE", name.text);
		Assert.Single(hat.Renderer.sharedMaterials);
		Point(Find<Interactable>("HeroProp"));
		Assert.Equal("ROCK", name.text);

		// Seen from below the ground, the island hides the NPC; the sky holds nothing.
		Point(npc.Interactable.Renderer.bounds.center, npc.transform.position + new Vector3(0f, -5f, -3f));
		Assert.Null(hovered);
		Assert.Equal(IslandReticleBehaviour.State.Inactive, reticle.CurrentState);
		StandIn.Run(0.5f);
		Assert.False(tooltip.IsOpen);
		Point(npc.Interactable);
		Assert.Same(npc.gameObject, hovered);
		Point(new Vector3(0f, 60f, 0f));
		Assert.Null(hovered);
	}

	[Fact]
	public void AReticleTapPokesTheSelectedInteractableAndThePropsAnswer()
	{
		LoadIsland();
		GameObject button = GameObject.Find("HoldButton");
		Interactable hat = Find<Interactable>("PartyHat");
		Point(hat);
		StandIn.Click(button);
		StandIn.Frame();
		Assert.NotEqual(Vector3.one, hat.Renderer.transform.localScale);

		Interactable flute = Find<Interactable>("Flute1");
		Point(flute);
		StandIn.Click(button);
		StandIn.Frame();
		Assert.True(flute.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Contains("SoundHouse_Flute1", StandIn.AudioPlayed);
		Assert.NotEqual(Vector3.one, Island.Find("SoundHouse").localScale);

		Interactable key = Find<Interactable>("WhiteKey3");
		Point(key);
		StandIn.Click(button);
		StandIn.Run(0.1f);
		Assert.Contains("Floorpiano_b", StandIn.AudioPlayed);
		Assert.True(key.transform.localEulerAngles.x > 1f);

		// The hero prop: the first tap grows its face with a poof, then its flower, and it takes its alive name; the next tap pokes the face.
		Interactable rock = Find<Interactable>("HeroProp");
		Transform face = rock.transform.Find("Rock/FaceLookAt/Face");
		Point(rock);
		StandIn.Click(button);
		Assert.Contains("PropFace_Poke", StandIn.AudioPlayed);
		Assert.False(face.gameObject.activeSelf);
		StandIn.Run(0.7f);
		Assert.True(face.gameObject.activeSelf);
		Assert.Contains("PropFace_Appear", StandIn.AudioPlayed);
		Assert.Contains("VanishPoof", StandIn.AudioPlayed);
		Assert.NotNull(Object.FindObjectOfType<EffectsController>().GetComponentInChildren<ParticleSystem>());
		StandIn.Run(1.5f);
		Assert.Equal(Vector3.one, rock.transform.Find("Rock/Flower").localScale);
		Assert.Equal("ROCKY", Object.FindObjectOfType<InteractableHoverAlertDialog>().GetComponentInChildren<Text>().text);
		StandIn.Click(button);
		Assert.Contains("tPoke", StandIn.Triggers(face.GetComponentInChildren<Animator>()));
		Assert.Equal(2, Resources.FindObjectsOfTypeAll<AchievementStatistic>().Single(s => s.name == "RockTaps").Value);
	}
}
