using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Xunit;

/// <summary>
/// The battle's visual steps advance in the order the game builds them, and the views place the
/// cards where the first commit's layout code puts them.
/// </summary>
public class BattleViewTests
{
	private const float FRAME = 1f / 60f;

	private static int RunUntilEnd(VfxMgr vfxMgr, int maxFrames = 600)
	{
		int frames = 0;
		do
		{
			vfxMgr.Update(FRAME);
			frames++;
		}
		while (!vfxMgr.IsEnd && frames < maxFrames);
		return frames;
	}

	[Fact]
	public void VfxSequenceRunsInTheOrderItWasBuilt()
	{
		var log = new List<string>();
		var vfxMgr = new VfxMgr();

		// A play as the battle builds it: a step, a wait, a parallel part whose longest branch
		// decides when it ends, a step built only when reached, and a last step.
		var sequence = SequentialVfxPlayer.Create(
			InstantVfx.Create(() => log.Add("lift")),
			WaitVfx.Create(0.1f),
			ParallelVfxPlayer.Create(
				InstantVfx.Create(() => log.Add("effect")),
				SequentialVfxPlayer.Create(WaitVfx.Create(0.2f), InstantVfx.Create(() => log.Add("damage")))),
			new DelaySetupVfx(() =>
			{
				log.Add("built");
				return InstantVfx.Create(() => log.Add("land"));
			}));
		vfxMgr.RegisterSequentialVfx(sequence);
		vfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => log.Add("next play")));

		Assert.False(vfxMgr.IsEnd);
		Assert.Empty(log);

		vfxMgr.Update(FRAME);
		Assert.Equal(new[] { "lift" }, log);

		// An immediate step runs beside the sequence, before the wait has run out.
		vfxMgr.RegisterImmediateVfx(InstantVfx.Create(() => log.Add("emote")));
		int frames = RunUntilEnd(vfxMgr);

		Assert.Equal(new[] { "lift", "emote", "effect", "damage", "built", "land", "next play" }, log);
		// 0.1 s of waiting, then 0.2 s for the slower branch of the parallel part.
		Assert.InRange(frames + 1, (int)(0.3f / FRAME), (int)(0.3f / FRAME) + 3);
		Assert.True(vfxMgr.IsEnd);
	}

	[Fact]
	public void ParallelPartEndsOnlyWhenEveryBranchHasEnded()
	{
		var callback = new WaitCallbackVfx();
		var parallel = ParallelVfxPlayer.Create(WaitVfx.Create(0.05f), callback);
		var vfxMgr = new VfxMgr();
		bool after = false;
		vfxMgr.RegisterSequentialVfx(parallel);
		vfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => after = true));

		for (int i = 0; i < 30; i++)
		{
			vfxMgr.Update(FRAME);
		}
		Assert.False(after);
		Assert.False(parallel.IsEnd);

		callback.Callback();
		vfxMgr.Update(FRAME);
		Assert.True(after);
		Assert.True(vfxMgr.IsEnd);
	}

	[Fact]
	public void FlatHandSpreadsItsCardsEvenlyAndCapsItsWidth()
	{
		var hand = new HandTRSCalculatorPlayerFlat(UnityEngine.Vector3.zero);
		UnityEngine.Vector3 pos = default, rot = default, scale = default;
		var xs = new List<float>();
		for (int i = 0; i < 3; i++)
		{
			hand.CalcTRS(HandControl.HandState.Hide, 3, i, ref pos, ref rot, ref scale);
			xs.Add(pos.x);
			Assert.Equal(-i, pos.z);
		}
		Assert.Equal(new[] { -200f, 0f, 200f }, xs);

		// Six cards would need 1000 units: the row keeps to 700, evenly spaced.
		hand.CalcTRS(HandControl.HandState.Hide, 6, 0, ref pos, ref rot, ref scale);
		Assert.Equal(-350f, pos.x);
		hand.CalcTRS(HandControl.HandState.Hide, 6, 5, ref pos, ref rot, ref scale);
		Assert.Equal(350f, pos.x);
		hand.CalcTRS(HandControl.HandState.Zoom, 6, 5, ref pos, ref rot, ref scale);
		Assert.True(scale.x > 1f);
	}
}
