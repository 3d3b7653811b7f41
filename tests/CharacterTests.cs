// The Animator state helpers, called as the engine's Animator calls a StateMachineBehaviour, and the stand-alone characters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : GameTest
{
	// Runs frames for that long, calling the state's update each frame as the Animator does while the state plays.
	private static void Play(StateMachineBehaviour behaviour, Animator animator, float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end;)
		{
			StandIn.Frame();
			behaviour.OnStateUpdate(animator, StandIn.StateInfo("State"), 0);
		}
	}

	private static AnimatorInterrupt.Interrupter Interrupter(string name, bool state)
	{
		return Kit.Set(new AnimatorInterrupt.Interrupter(), "_boolParameterName", name, "_boolInterruptState", state);
	}

	[Fact]
	public void AnimatorHelpersSkipOnceOnAnInterruptRollTheirParametersAndBlendTheLayers()
	{
		Animator animator = Kit.Add<Animator>(Kit.Go("NPC"));
		AnimatorInterrupt interrupt = null;
		AnimatorRandomInt randomInt = null;
		AnimatorRandomFloat randomFloat = null;
		AnimatorSetLayerWeights layers = null;
		StandIn.Build(() =>
		{
			interrupt = Kit.Asset<AnimatorInterrupt>("Interrupt", "_interrupts", new[] { Interrupter("bMoving", true), Interrupter("bSitting", false) });
			randomInt = Kit.Asset<AnimatorRandomInt>("RandomInt", "_intMax", 2);
			randomFloat = Kit.Asset<AnimatorRandomFloat>("RandomFloat", "_floatMax", 3f, "_roundToInt", true);
			layers = Kit.Asset<AnimatorSetLayerWeights>("Layers", "_boolParameterName", "bCarrying");
		});
		AnimatorStateInfo state = StandIn.StateInfo("State");

		animator.SetBool("bSitting", true);
		interrupt.OnStateEnter(animator, state, 0);
		Play(interrupt, animator, 0.1f);
		Assert.Empty(StandIn.Triggers(animator));
		animator.SetBool("bMoving", true);
		Play(interrupt, animator, 0.1f);
		Assert.Equal(new[] { "tSkip" }, StandIn.Triggers(animator));
		interrupt.OnStateExit(animator, state, 0);
		Assert.False(animator.GetBool("tSkip"));
		interrupt.OnStateEnter(animator, state, 0);
		Play(interrupt, animator, 0.1f);
		Assert.Equal(2, StandIn.Triggers(animator).Count);

		List<int> ints = new List<int>();
		List<float> floats = new List<float>();
		for (int i = 0; i < 12; i++)
		{
			randomInt.OnStateEnter(animator, state, 0);
			ints.Add(animator.GetInteger("iRandom"));
			randomFloat.OnStateEnter(animator, state, 0);
			StandIn.Run(0.3f);
			floats.Add(animator.GetFloat("fRandom"));
		}
		Assert.Equal(new[] { 0, 1, 2 }, ints.Distinct().OrderBy(i => i));
		Assert.DoesNotContain(ints.Zip(ints.Skip(1)), pair => pair.First == pair.Second);
		Assert.All(floats, f => Assert.Contains(f, new[] { 0f, 1f, 2f, 3f }));
		Assert.True(floats.Distinct().Count() > 1);

		animator.SetBool("bCarrying", true);
		Play(layers, animator, 1.5f);
		Assert.InRange(animator.GetLayerWeight(1), 0.99f, 1f);
		Assert.Equal(1f - animator.GetLayerWeight(1), animator.GetLayerWeight(2));
		animator.SetBool("bCarrying", false);
		Play(layers, animator, 0.1f);
		Assert.InRange(animator.GetLayerWeight(1), 0.2f, 0.9f);
		Assert.Equal(1f - animator.GetLayerWeight(1), animator.GetLayerWeight(2));
	}
}
