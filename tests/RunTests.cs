/*
 * Plays whole scenes through text commands: "hold" and "release" for steps, "frames N" to advance
 * time, "press" for menu buttons and "state" for a summary. Start resets PlayerPrefs and builds
 * the scene. The helpers read foot positions along the ground's local z and step until a chosen
 * condition holds, so each test can reach a death, a revive, a checkpoint or the end of a race.
 * Every run goes through Start first, because the helpers rely on the singletons it creates.
 */
using System;
using UnityEngine;
using Xunit;

public class RunTests
{
	// The other worlds open once the City's distance reached is far enough (300 opens them all).
	static Game Start(int distanceReached, WorldType world = WorldType.City, int coins = 0)
	{
		// Clearing everything first stops coins, best scores and checkpoints from leaking from one
		// test into the next.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("SelectedWorldType", (int)world);
		PlayerPrefs.SetInt("City_DistanceReached", 300);
		// For the City this overwrites the 300 set just above, so the City's own distance is the
		// one passed in.
		PlayerPrefs.SetInt(world + "_DistanceReached", distanceReached);
		PlayerPrefs.SetInt("Coins", coins);
		var game = Scene.Build();
		Commands.Run("frames 120");
		return game;
	}

	static float FootZ(BiPed.BodyPart foot)
	{
		// Ground-local z is the distance along the pavement that crack minPos and maxPos are given
		// in.
		return Game.Instance.mainPlayerGround.transform.InverseTransformPoint(foot.center).z;
	}

	static void RunUntil(Func<bool> done)
	{
		// The frame cap turns a condition that never comes true into a failed assert rather than a
		// hang.
		for (int i = 0; i < 3000 && !done(); i++)
		{
			Commands.Run("frames 1");
		}

		Assert.True(done());
	}

	// Holds until the swinging foot, ahead of the other, is over a crack that the test picks, then
	// releases there.
	static Crack StepOnto(Func<Crack, bool> pick)
	{
		var ground = Game.Instance.mainPlayerGround;
		var biped = BiPed.Instance;
		float front = Math.Max(FootZ(biped.feet[0]), FootZ(biped.feet[1]));
		Crack crack = null;
		Commands.Run("hold");
		// The crack is only looked up once the swinging foot has passed the foot that was in
		// front, and pick runs last, so it only ever sees a crack that really overlaps the foot.
		RunUntil(() => FootZ(biped.endangeredFoot) > front && (crack = ground.CrackOverlapping(FootZ(biped.endangeredFoot), Game.Instance.movementProperties.footLength)) != null && pick(crack));
		Commands.Run("release");
		return crack;
	}

	static Crack NextOpenCrack(Crack crack)
	{
		// Filled cracks are safe to stand on, so they are skipped along the nextCrack chain.
		while (crack.crackType == Crack.CrackType.FILLED)
		{
			crack = crack.nextCrack;
		}

		return crack;
	}

	// Steps as a good player does: over the next open crack, as far on as the pavement before the
	// one after it allows, or up to it when it is out of reach (a frame moves the foot at most 0.07;
	// the foot counts 0.09 each side).
	static void StepSafely()
	{
		var biped = BiPed.Instance;
		float front = Math.Max(FootZ(biped.feet[0]), FootZ(biped.feet[1]));
		var next = NextOpenCrack(Game.Instance.mainPlayerGround.ClosestCrackAfterPosition(front));
		// The 0.17 margin covers the foot's 0.09 half-length plus one frame's 0.07 of overshoot.
		// For example, with the next open crack at 2.0–2.2 and the one after it starting at 3.0,
		// the target is 2.83, which clears 2.29, so the step goes over. If the one after starts at
		// 2.4, the target 2.23 falls short of 2.29, so the step stops at 1.83, in front of the
		// next crack.
		float target = Math.Min(NextOpenCrack(next.nextCrack).minPos - 0.17f, front + 1.5f);
		if (target < next.maxPos + 0.09f)
		{
			target = Math.Min(next.minPos - 0.17f, front + 1.5f);
		}

		Commands.Run("hold");
		RunUntil(() => FootZ(biped.endangeredFoot) >= target);
		Commands.Run("release");
		// One more frame after the release, before a caller reads the feet again.
		Commands.Run("frames 1");
	}

	static void DieOnACrackAndWaitForTheMenu(Game game)
	{
		StepOnto(c => c.crackType == Crack.CrackType.NORMAL);
		Commands.Run("frames 1");
		// The end-game button only becomes pressable after the death animation, so the helper
		// waits for it.
		RunUntil(() => game.mainButtons.CanPressEndGameButton);
	}

	[Fact]
	public void AHoldAndAReleaseStepForwardAndScore()
	{
		var game = Start(20);
		var spawn = BiPed.Instance.averageFootPos;
		Assert.Equal(game.characterSpawnOffset, spawn);

		Commands.Run("hold");
		Commands.Run("frames 20");
		Commands.Run("release");
		Commands.Run("frames 30");

		// The first step crosses the checkpoint line at the spawn's chunk start.
		Assert.True(BiPed.Instance.HasStartedStepping);
		Assert.True(BiPed.Instance.averageFootPos.z > spawn.z + 0.3f);
		// The first step alone scores a point, and with no earlier best, that point also becomes
		// the best.
		Assert.Contains("score: 1\nbest score: 1", Commands.Run("state"));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<ScorePopup>(), p => p.GetComponent<FontRenderer>().numberToInsert == 1);
	}

	[Fact]
	public void AStepIntoACrackEndsTheRunAndTheGameCountsOnceTheCameraIsBack()
	{
		var game = Start(20);
		StepSafely();
		StepSafely();
		var crack = StepOnto(c => c.crackType == Crack.CrackType.NORMAL);
		Commands.Run("frames 1");

		var biped = BiPed.Instance;
		Assert.Equal(BiPed.DeathType.Crack, biped.deathType);
		// The crack that killed the player is recorded along with the foot that stood on it.
		Assert.Same(crack, game.yodo1Control.yodo1CurrentCrack);
		Assert.Same(biped.endangeredFoot, biped.footThatCausedDeath);
		Assert.True(game.HasPlayerDied && game.youDied.activeSelf);
		// Dying does not end the game; it only ends when the revive menu is skipped.
		Assert.False(game.HasEndedGame);

		int score = Score.Instance.score;
		Assert.True(score >= 2 && !Score.Instance.isNewBest);
		RunUntil(() => game.mainButtons.CanPressEndGameButton);
		Commands.Run("press MainButtons.SkipReviveMenuPressed");
		Commands.Run("frames 1");
		Assert.True(game.HasEndedGame);
		// Games played goes up only after the skip, once the game has ended.
		Assert.Contains("best score: " + score + "\ngames played: 1\nplayer: fallen", Commands.Run("state"));
	}

	[Fact]
	public void AFilledCrackDoesNotKill()
	{
		Start(20);
		StepSafely();
		// The crack is filled after the foot is over it but before the frame that would judge the
		// step, so the same spot is now safe.
		StepOnto(c => c.crackType == Crack.CrackType.NORMAL).crackType = Crack.CrackType.FILLED;
		Commands.Run("frames 1");
		Assert.False(BiPed.Instance.hasFallenOver);
		StepSafely();
		Assert.Contains("player: alive", Commands.Run("state"));
	}

	[Fact]
	public void ARevivePutsThePlayerBackBeforeTheCrackAndCounts()
	{
		var game = Start(20, coins: 500);
		StepSafely();
		DieOnACrackAndWaitForTheMenu(game);
		var biped = BiPed.Instance;

		// With 500 coins the revive can be paid for, and it starts reversing the death straight
		// away.
		Commands.Run("press MainButtons.PayForRevive");
		Assert.True(biped.isReversingDeath);
		Assert.True(Inventory.Instance.Coins.Value < 500);
		RunUntil(() => !biped.isReversingDeath);

		Assert.False(game.HasPlayerDied);
		Assert.Equal(1, biped.numberOfRevives);
		Assert.Equal(1, Inventory.Instance.RevivesUsed.Value);
		// After a revive both feet sit off every crack, so the next step starts from safe ground.
		Assert.Null(game.mainPlayerGround.CrackOverlapping(FootZ(biped.feet[0]), game.movementProperties.footLength));
		Assert.Null(game.mainPlayerGround.CrackOverlapping(FootZ(biped.feet[1]), game.movementProperties.footLength));

		// A standing player has nothing to revive.
		Assert.False(biped.StartRevive());
		StepSafely();
		Assert.Contains("player: alive", Commands.Run("state"));
	}

	[Fact]
	public void PassingACheckpointMovesTheNextRunThereAndCoinsAndSpeedUpsComeOnTheWay()
	{
		// 95 is stored as the distance reached, yet the run still starts at distance 0 because no
		// checkpoint has been passed.
		var game = Start(95);
		Assert.Equal(0, game.distanceReachedAtStartScene);
		for (int steps = 0; steps < 150 && World.Instance.DistanceReached.Value < 102; steps++)
		{
			StepSafely();
		}

		Assert.Equal(1, Inventory.Instance.CheckpointsInCurrentWorld.Value);
		Assert.True(Inventory.Instance.Coins.Value > 0);
		// Speed-ups picked up along the way raise the index to 4 by distance 102.
		Assert.Equal(4, game.currentSpeedupIndex);
		Assert.True(Score.Instance.score >= 100);

		// The checkpoint's line (crack 1124, at distance 100) stays laid and moves with the scene.
		var line = game.mainPlayerGround.FindCrackWithIndex(1124);
		DieOnACrackAndWaitForTheMenu(game);
		Commands.Run("press MainButtons.SkipReviveMenuPressed");
		RunUntil(() => game.mainButtons.bottomButtonsInAmount >= 1);
		Commands.Run("press MainButtons.ContinueButtonPressed");
		Commands.Run("frames 60");

		Assert.Same(line, game.mainPlayerGround.FindCrackWithIndex(1124));
		// After continuing, the scene is shifted so the checkpoint line sits at 0, and the player
		// starts just behind it at 99.
		Assert.Equal(0, line.minPos, 3);
		Assert.Equal(100, game.distanceReachedAtStartScene);
		Assert.Equal(99, game.GetDistanceForWorldPosition(BiPed.InstancePos.z));
		// The speed-ups and the score both start again from zero for the new run.
		Assert.Equal(0, game.currentSpeedupIndex);
		Assert.Contains("score: 0", Commands.Run("state"));
		Assert.Matches("player: alive.*\nbuttons: .*Upsell", Commands.Run("state"));
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<OnesieUpsell>().Length);
		Assert.False(BiPed.Instance.HasStartedStepping);
	}

	[Fact]
	public void TheRaceEndsAtItsCheckpoint()
	{
		Start(0, WorldType.RaceTrack);
		for (int steps = 0; steps < 150 && !BiPed.Instance.hasFallenOver; steps++)
		{
			StepSafely();
		}

		// On the race track, reaching the checkpoint at 100 ends the run with a death type of its
		// own.
		Assert.Equal(BiPed.DeathType.ReachedCheckpoint, BiPed.Instance.deathType);
		Assert.Equal(100, World.Instance.LastCheckpointDistance);
		// Here the best score is the whole seconds of game time, not the steps.
		Assert.Equal(Mathf.FloorToInt(Score.Instance.totalGameTime), Inventory.Instance.BestScore.Value);
		// Reaching the checkpoint cannot be undone by a revive.
		Assert.False(BiPed.Instance.StartRevive());
		RunUntil(() => System.Text.RegularExpressions.Regex.IsMatch(Commands.Run("state"), "games played: 1\nplayer: fallen.*\nbuttons: Continue"));
	}

	[Fact]
	public void GroundKeepsItsCracksInOrderAndAnswersWhereTheyAre()
	{
		Scene.Build();
		var ground = new GameObject("Ground").AddComponent<Ground>();
		Crack Add(float min, float max)
		{
			var crack = new Crack { minPos = min, maxPos = max };
			ground.AddCrackToListInOrder(crack);
			return crack;
		}

		var c = Add(3, 3.5f);
		var a = Add(1, 1.2f);
		var b = Add(2, 2.2f);
		var b2 = Add(1.9f, 2.2f);

		// Ascending maxPos (an equal one goes before), numbered on from the first crack's distance.
		Assert.Equal(new[] { a, b2, b, c }, new[] { ground.crackListSentinel.next, a.nextCrack, b2.nextCrack, b.nextCrack });
		Assert.Equal(new[] { 1025, 1026, 1027, 1028 }, new[] { a.crackIndex, b2.crackIndex, b.crackIndex, c.crackIndex });
		Assert.Null(c.nextCrack);

		Assert.Same(b, ground.CrackOverlapping(2.1f, 0.25f));
		b.crackType = b2.crackType = Crack.CrackType.FILLED;
		// Filled cracks do not count as overlaps, and 1.5 lies between a and b2.
		Assert.Null(ground.CrackOverlapping(2.1f, 0.25f));
		Assert.Null(ground.CrackOverlapping(1.5f, 0.25f));
		Assert.Same(b2, ground.ClosestCrackAfterPosition(1.2f));
		Assert.Null(ground.ClosestCrackAfterPosition(3.5f));
		Assert.Same(a, ground.FurthestCrackBeforePosition(1.5f));
		Assert.Null(ground.FurthestCrackBeforePosition(1.1f));

		// Off the crack the nearer way, unless that way leaves the bounds.
		Assert.Equal(3.5f - (3.4f - 0.25f * 0.35f), ground.MovementNeededToAvoidAnyCracks(3.4f, 0.25f), 4);
		Assert.Equal(3 - (3.1f + 0.25f * 0.35f), ground.MovementNeededToAvoidAnyCracks(3.1f, 0.25f), 4);
		Assert.Equal(3 - (3.4f + 0.25f * 0.35f), ground.MovementNeededToAvoidAnyCracks(3.4f, 0.25f, -1, 0.1f), 4);
		Assert.Equal(0, ground.MovementNeededToAvoidAnyCracks(2.6f, 0.25f));

		// A midground element fits where the cracks ahead cover it, and not past the last one.
		Assert.True(ground.CanSpawnMidgroundElementAtPos(2.5f, 0.4f));
		// An element 1.6 long placed at 3 reaches past the last crack, which ends at 3.5.
		Assert.False(ground.CanSpawnMidgroundElementAtPos(3, 1.6f));
	}
}
