/*
 * These tests drive a scripted engine frame by frame to check game rules: freeze-frame timing,
 * stacked screen shakes, shield blocking by position, knock-down pushback, and guards that stop
 * combat or knock-down while the player is down or dead. Each test first rebuilds state through
 * Engine.Reset or Game.Battle, then feeds timed input strings through Game.Run and counts logged
 * events with Game.Count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and guards that the game rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// Each call resets the engine and silences its log, so every returned component starts from
    /// fresh state.
    /// </summary>
    static ImpactFreezeFrame Shaker()
    {
        Engine.Reset(1);
        Engine.log = _ => { };
        return new GameObject("ScreenShaker").AddComponent<ImpactFreezeFrame>();
    }

    [Fact]
    public void FreezeFrameSlowsTimeAndThePhysicsStepForItsRealDuration()
    {
        ImpactFreezeFrame shaker = Shaker();
        shaker.freezeFrameDuration = 0.1f;
        shaker.DoFreezeFrame();
        // The five slowed frames and the restore on the sixth frame pin down when the freeze ends.
        for (int frame = 0; frame < 5; frame++)
        {
            Engine.Frame();
            Assert.Equal(shaker.timeSlowFactor, Time.timeScale);
            // The physics step is scaled by the same factor as timeScale, from its 0.02 baseline.
            Assert.Equal(shaker.timeSlowFactor * 0.02f, Time.fixedDeltaTime, 6);
        }
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 6);
    }

    /// <summary>
    /// The loop stops once the rotation is exactly identity, with a 1000-frame cap. A secondShakeAt
    /// of -1 never fires because frames is at least 1 when it is compared.
    /// </summary>
    static int FramesUntilStill(ImpactFreezeFrame shaker, int secondShakeAt)
    {
        shaker.DoHeavyShake();
        int frames = 0;
        do
        {
            if (++frames == secondShakeAt) shaker.DoHeavyShake();
            Engine.Frame();
        } while (!shaker.transform.localRotation.Equals(Quaternion.identity) && frames < 1000);
        return frames;
    }

    [Fact]
    public void ShakesDuringAShakeAddUpAndTheRotationComesBackToIdentity()
    {
        int single = FramesUntilStill(Shaker(), secondShakeAt: -1);
        int stacked = FramesUntilStill(Shaker(), secondShakeAt: 10);
        Assert.InRange(single, 20, 60);
        // A second shake at frame 10 must extend settling by more than ten frames, so shakes add
        // up rather than restart.
        Assert.True(stacked > single + 10);
    }

    [Fact]
    public void ShieldBlocksOnlyASoldierInsideTheBlockTrigger()
    {
        // The soldier at z 1.5 is blocked, while the one at -1.5 hits; an unblocked hit costs one
        // health, from 3 to 2.
        foreach (var (side, blocked) in new[] { (1.5f, true), (-1.5f, false) })
        {
            Game.Battle();
            Game.Soldier(new Vector3(0, 0, side));
            Game.Run("1 Fire2");
            Assert.Equal(blocked ? 1 : 0, Game.Count("fp_shieldimpact: plays"));
            Assert.Equal(blocked ? 0 : 1, Game.Count("fp_hurt: plays"));
            Assert.Equal(blocked ? 3 : 2, Game.Health.currentHealth);
        }
    }

    [Fact]
    public void KnockedDownPlayerSendsASoldierInRangeOffAtThePlayersLevel()
    {
        Game.Battle();
        AISoldier soldier = Game.Soldier(new Vector3(0, 0, 1.2f));
        Game.Run("0.1");
        Game.Health.playerIsDown = true;
        Engine.Frame();
        Vector3 offset = soldier.transform.position - Game.Player.position;
        Assert.InRange(offset.x, 10, 19);
        Assert.InRange(offset.z, 10, 19);
        // Zero vertical offset means the soldier is placed at the player's level.
        Assert.Equal(0, offset.y, 4);
    }

    [Fact]
    public void NoSwingWhileBlockingAndNoCombatWhileDown()
    {
        Game.Battle();
        var combat = Game.Get<PlayerCombat>("PlayerCombat_Collider");
        Game.Run("0.2 Fire2");
        Game.Run("0.5 Fire2 Fire1");
        Assert.Equal(0, Game.Count("player_attack"));
        Game.Run("0.1");
        Game.Health.playerIsDown = true;
        Game.Run("0.5 Fire1 Fire2");
        Assert.Equal(0, Game.Count("player_attack"));
        // Going down triggers exactly one pullUp and clears blocking.
        Assert.Equal(1, Game.Count("pullUp"));
        Assert.False(combat.isBlocking);
    }

    [Fact]
    public void KnockDownWaitsWhileThePlayerIsDownOrDead()
    {
        Game.Battle(riderAndBoulder: true);
        Game.RiderAtPlayer();
        foreach (var (down, dead) in new[] { (true, false), (false, true) })
        {
            Game.Health.playerIsDown = down;
            Game.Health.playerIsDead = dead;
            Game.Run("0.2");
            Assert.Equal(0, Game.Count("playerKnockout: plays"));
        }
        // Once neither flag is set, exactly one knockout follows.
        Game.Health.playerIsDead = false;
        Game.Run("0.2");
        Assert.Equal(1, Game.Count("playerKnockout: plays"));
    }
}
