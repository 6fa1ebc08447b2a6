/*
 * Drives the game through its scenes: each test loads one with Game, advances it with step strings
 * through Game.Run, then checks scene state, component fields and the lines the stubs log, which
 * Game.Count matches by substring. Engine state and Game.Log are static and shared, so each test
 * reloads before acting and the assembly turns off parallel test runs. Timing checks bracket an
 * event with two steps, one just before it and one just after.
 */
using System.Linq;
using Assets.Scripts.Cam.Effects;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, each through the scene the example builds and the input it feeds.</summary>
public class JobTests
{
    [Fact]
    public void MenuStartsTheWorldOrQuits()
    {
        // Each button gets a fresh load, since after StartGame the scene is already World and the
        // menu is gone.
        Game.Load("Menu");
        Game.Run("0.1 click=StartGame");
        Assert.Equal("World", Engine.sceneName);

        Game.Load("Menu");
        Game.Run("1 click=QuitGame");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WakeUpFadesBreathesAndLoadsTheWorldAfterAboutTenSeconds()
    {
        Game.Load("WakeUp");
        var scene = Game.Get<WakeUpScene>("WakeUpScene");
        // At 9.8 s WakeUp still shows, and after 0.3 s more, at 10.1 s, World has loaded, so the
        // switch falls between the two steps.
        Game.Run("9.8");
        Assert.Equal("WakeUp", Engine.sceneName);
        Assert.Equal(0, scene.fader.alpha);
        Assert.True(scene.faderBlack.alpha > 0.9f);
        Assert.True(scene.battleAmbience.volume >= 0.2f);
        // Counts of exactly 1 check that the animation and both breaths start once and are not
        // replayed on later frames.
        Assert.Equal(1, Game.Count("sceneanim: animates"));
        Assert.Equal(1, Game.Count("inhale: plays"));
        Assert.Equal(1, Game.Count("startleBreath: plays"));
        Game.Run("0.3");
        Assert.Equal("World", Engine.sceneName);
    }

    [Fact]
    public void IntroEndsWithMovementCombatAndTheBattleLoop()
    {
        Game.Load("World");
        // At 39.9 s the player is still held by the intro, with "Charge!" said once and two coughs
        // logged; 6.5 s later, at 46.4 s, movement, combat, the rider and at least one soldier are
        // on.
        Game.Run("39.9");
        Assert.False(Game.Get<fp_Controller>("Player").allowMovement);
        Assert.Equal(1, Game.Count("text: says \"Charge!\""));
        Assert.Equal(2, Game.Count("Cough"));
        Game.Run("6.5");
        Assert.True(Game.Get<fp_Controller>("Player").allowMovement);
        Assert.True(Game.Get<PlayerCombat>("PlayerCombat_Collider").allowCombat);
        Assert.True(Game.Get<HorseRider>("HorseRider").active);
        Assert.NotEmpty(Object.FindObjectsOfType<AISoldier>());
    }

    [Fact]
    public void SpaceSkipsTheIntroOnceAndALongEscapeQuits()
    {
        Game.Load("World");
        Game.Run("1 Space");
        Game.Run("0.1");
        // The second Space must not run the skip again, which the single cinematicboom line
        // checks.
        Game.Run("2 Space");
        Assert.Equal(1, Game.Count("cinematicboom: plays"));
        Assert.True(Game.Get<fp_Controller>("Player").allowMovement);
        // A 0.4 s Escape leaves the game running and a 1 s Escape quits it.
        Game.Run("0.4 Escape");
        Game.Run("0.1");
        Assert.False(Engine.quit);
        Game.Run("1 Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BattleLoopRunsTheRiderDropsTheBoulderAndSpawnsSoldiers()
    {
        // Game.Battle skips the intro with Space; the rider and boulder stay active here, unlike
        // in the other battle tests.
        Game.Battle(riderAndBoulder: true);
        var rider = Game.Get<HorseRider>("HorseRider");
        Game.Run("1.1");
        Assert.True(rider.horseHolder.activeSelf);
        Vector3 start = rider.spawnPoint[rider.currentSpawnPoint].position;
        // 1.1 s after the skip the rider has just appeared, so it is still within 2 units of its
        // chosen spawn point.
        Assert.True(Vector3.Distance(start, rider.transform.position) < 2);
        Game.Run("8");
        Assert.False(rider.horseHolder.activeSelf);
        Assert.Equal(1, Game.Count("mudSplosion: emits"));
        // After 8 s more the rider has left, the boulder's mud explosion has emitted once and the
        // boulder lies within 11 units of the player.
        Assert.True(Vector3.Distance(Game.Get<CatapultBoulder>("CatapultBoulder").transform.position, Game.Player.position) < 11);
        // soldiers from 5.8 s after the skip, every 2 to 4 s
        Game.Run("10");
        Assert.InRange(Object.FindObjectsOfType<AISoldier>().Length, 3, 6);
    }

    [Fact]
    public void SoldierChasesAttacksAndDiesOnKillEnemy()
    {
        Game.Battle();
        // Placed 6 units ahead along z; after 1.5 s of chasing it stands 1.4 to 1.6 units from the
        // player, playing at least two footsteps on the way.
        AISoldier soldier = Game.Soldier(new Vector3(0, 0, 6));
        Game.Run("1.5");
        Assert.True(Game.Count("footStepSrc: plays") >= 2);
        Assert.InRange(Vector3.Distance(soldier.transform.position, Game.Player.position), 1.4f, 1.6f);
        Game.Run("2");
        Assert.Equal(1, Game.Count("atkGrunt: plays"));
        // One attack in the next 2 s brings health down to 2, with a single grunt logged.
        Assert.Equal(2, Game.Health.currentHealth);
        soldier.gameObject.SendMessage("KillEnemy");
        Assert.Equal(1, Game.Count("screamSrc: plays"));
        Assert.Equal(1, Game.Count("brokenknight_enemydeath"));
        // The body stays through 5.9 s after KillEnemy and is gone by 6.1 s.
        Game.Run("5.9");
        Assert.Contains(soldier, Object.FindObjectsOfType<AISoldier>());
        Game.Run("0.2");
        Assert.DoesNotContain(soldier, Object.FindObjectsOfType<AISoldier>());
    }

    [Fact]
    public void SwordSwingsAlternateAndKillEverySoldierInTheBox()
    {
        Game.Battle();
        // Two soldiers stand 1.6 ahead on z, 0.5 to either side, and one 1.6 on the other side;
        // one swing must slay only the pair ahead.
        Game.Soldier(new Vector3(0.5f, 0, 1.6f));
        Game.Soldier(new Vector3(-0.5f, 0, 1.6f));
        Game.Soldier(new Vector3(0, 0, -1.6f));
        Game.Run("0.3 Fire1");
        Assert.Equal(1, Game.Count("animates player_attack1"));
        Game.Run("0.1");
        Assert.Equal(2, Game.Get<GameState>("GameState").numberOfSoldiersSlain);
        Assert.Equal(2, Game.Count("goreImpactSrc: plays"));
        Assert.Equal(2, Game.Count("screamSrc: plays"));
        // Each kill leaves one bloodSprout object, and the swing shakes the screen away from its
        // rest rotation.
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "bloodSprout"));
        Assert.NotEqual(Quaternion.identity, Game.Get<Transform>("ScreenShaker").localRotation);
        // After a 1 s pause the next Fire1 plays the second attack animation, so swings alternate;
        // the soldier on the other side is the single one still alive.
        Game.Run("1");
        Game.Run("0.2 Fire1");
        Assert.Equal(1, Game.Count("animates player_attack2"));
        Assert.Single(Object.FindObjectsOfType<AISoldier>(), s => s.alive);
    }

    [Fact]
    public void ShieldRisesWithFire2AndLowersOnRelease()
    {
        Game.Battle();
        var combat = Game.Get<PlayerCombat>("PlayerCombat_Collider");
        // Holding Fire2 for 1 s raises the shield to within 0.01 of its raised marker; a further
        // second without it lowers the shield back to its default marker.
        Game.Run("1 Fire2");
        Assert.True(combat.isBlocking);
        Assert.Equal(1, Game.Count("shieldSrc: plays pullUp"));
        Assert.True(Vector3.Distance(combat.shieldTr.position, combat.shieldRaisedPos.position) < 0.01f);
        Game.Run("1");
        Assert.False(combat.isBlocking);
        Assert.Equal(1, Game.Count("shieldSrc: plays pullDown"));
        Assert.True(Vector3.Distance(combat.shieldTr.position, combat.shieldDefaultPos.position) < 0.01f);
    }

    [Fact]
    public void RiderKnocksThePlayerDownForTwoAndAHalfSeconds()
    {
        Game.Battle(riderAndBoulder: true);
        // RiderAtPlayer disables the rider's script and puts it on the player with its knock-down
        // trigger shown, so only the trigger acts.
        HorseRider rider = Game.RiderAtPlayer();
        Game.Run("0.1");
        Assert.True(Game.Health.playerIsDown);
        Assert.Equal(2, Game.Health.currentHealth);
        Assert.Equal(1, Game.Count("playerKnockout: plays"));
        Assert.Equal(1, Game.Count("animates player_falltoground"));
        Assert.NotEqual(Quaternion.identity, Game.Get<Transform>("ScreenShaker").localRotation);
        // Moving the rider 50 units away keeps it from knocking the player down again while the
        // 2.5 s wait runs out.
        rider.transform.position += new Vector3(0, 0, 50);
        Game.Run("2.5");
        Assert.False(Game.Health.playerIsDown);
    }

    [Fact]
    public void HealthShowsDamageThenDeathLeadsToTheWorldOrTheWakeUp()
    {
        // Two passes: with 9 soldiers slain death returns to World, with 10 it leads to WakeUp;
        // Game.Battle clears the log each pass.
        foreach (var (slain, next) in new[] { (9, "World"), (10, "WakeUp") })
        {
            Game.Battle();
            Game.Get<GameState>("GameState").numberOfSoldiersSlain = slain;
            foreach (int health in new[] { 2, 1 })
            {
                Game.Health.currentHealth = health;
                Game.Run("0.1");
                // The damage sprite follows 4 - health: health 2 shows dmg2 and health 1 shows
                // dmg3, while the heartbeat pitch rises from 1.1 to 1.3.
                Assert.Equal(1, Game.Count("damage: shows dmg" + (4 - health)));
                Assert.Equal(health == 2 ? 1.1f : 1.3f, Game.Health.heartbeatsSrc.pitch);
            }
            Game.Health.currentHealth = 0;
            Game.Run("0.1");
            Assert.True(Game.Health.playerIsDead);
            Assert.Equal(1, Game.Count("animates player_dead"));
            // At 5.5 s after death the scene is still World, and by 6 s it has been loaded again,
            // as World or WakeUp depending on the pass.
            Game.Run("5.5");
            Assert.Equal("World", Engine.sceneName);
            Game.Run("0.5");
            Assert.Equal(next, Engine.sceneName);
            Assert.Equal(2, Game.Count("SceneManager: loads"));
        }
    }

    [Fact]
    public void WalkingMovesAlongTheFacingAndRunningIsFaster()
    {
        Game.Battle();
        Transform player = Game.Player;
        // Walking 2 s with Vertical held moves the player along z; 0.5 s after release it has
        // stopped, and the next second moves it less than 0.001.
        Game.Run("2 Vertical=1");
        float walked = player.position.z;
        Game.Run("0.5");
        Vector3 stopped = player.position;
        Game.Run("1");
        Assert.True(Vector3.Distance(stopped, player.position) < 0.001f);
        player.rotation = Quaternion.Euler(0, 90, 0);
        // Turned 90 degrees to face x, running 2 s must cover more than 1.2 times the walked
        // distance without changing z or the height of 1.
        Game.Run("2 Vertical=1 Run");
        Assert.True(player.position.x > walked * 1.2f);
        Assert.Equal(stopped.z, player.position.z, 2);
        Assert.Equal(1, player.position.y, 2);
        player.position += Vector3.up * 2;
        var trigger = new GameObject("Trigger").AddComponent<Collider>();
        trigger.isTrigger = true;
        // The trigger lies 1.55 below the lifted player and must not hold it up, since
        // CharacterController.Move lands only on colliders that are not triggers, so the player
        // falls back to a height of 1.
        trigger.transform.position = player.position + Vector3.down * 1.55f;
        Game.Run("2");
        Assert.Equal(1, player.position.y, 2);
    }

    [Fact]
    public void LookingTurnsTheBodyPitchesTheCameraAndRattlesTheArmour()
    {
        Game.Battle();
        Transform camera = GameObject.Find("PlayerCamera").transform;
        var turnLoop = Game.Get<fp_ArmourTurnLoop>("Player");
        Game.Run("0.5 Mouse_X=1");
        // Half a second of Mouse_X turns the body by 20 to 120 degrees and raises the armour
        // rattle above 0.2.
        Assert.InRange(Game.Player.rotation.eulerAngles.y, 20, 120);
        Assert.True(turnLoop.rattleSource.volume > 0.2f);
        Game.Run("1 Mouse_Y=5");
        // Held Mouse_Y pitches the camera to -25 degrees, read as 335 since eulerAngles lie in 0
        // to 360, and the opposite input pitches it to 80.
        Assert.Equal(360 - 25, camera.localEulerAngles.x, 1);
        Game.Run("1 Mouse_Y=-5");
        Assert.Equal(80, camera.localEulerAngles.x, 1);
        Game.Run("0.5");
        // Half a second without input fades the rattle to zero.
        Assert.True(turnLoop.rattleSource.volume <= 0);
    }

    [Fact]
    public void WalkingBobsTheHeadAndPlaysStepsWithoutRepeatingAClip()
    {
        Game.Battle();
        Game.Log.Clear();
        var bob = Game.Get<fp_CameraBobbing>("CameraBob");
        Game.Run("0.5 Vertical=1");
        Assert.NotEqual(Vector3.zero, bob.transform.localPosition);
        Game.Run("3 Vertical=1");
        // Each footstep line yields its clip, the last word containing fs_Default; neighbouring
        // clips must differ, and each step also plays one armour rattle.
        var steps = Game.Log.Where(line => line.Contains("fs_source: plays")).Select(line => line.Split(' ').Last(w => w.Contains("fs_Default"))).ToList();
        Assert.True(steps.Count >= 4);
        Assert.All(steps.Zip(steps.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.Equal(steps.Count, Game.Count("fs_ArmourRattle: plays"));
        Game.Run("1");
        Game.Log.Clear();
        // After a 1 s rest, a 0.2 s tap followed by 0.5 s still gives exactly one step, at a pitch
        // of 0.5 to 0.6.
        Game.Run("0.2 Vertical=1");
        Game.Run("0.5");
        Assert.Equal(1, Game.Count("fs_source: plays"));
        Assert.InRange(bob.fs_source.pitch, 0.5f, 0.6f);
    }

    [Fact]
    public void BreathingHeadVisorAndBodyFollowersMove()
    {
        Game.Battle();
        Transform breathing = GameObject.Find("Breathing").transform, camera = GameObject.Find("PlayerCamera").transform;
        float before = breathing.localPosition.y;
        Game.Run("1 Vertical=1 Mouse_X=1");
        Assert.NotEqual(before, breathing.localPosition.y);
        // One second of walking and turning moves the breathing offset to 0.09 to 0.11, while the
        // arms, visor and body keep following the camera and player.
        Assert.InRange(breathing.localPosition.y, 0.09f, 0.11f);
        Assert.True(Vector3.Distance(GameObject.Find("Arms").transform.position, camera.position) < 0.1f);
        Assert.Equal(camera.position, GameObject.Find("Visor").transform.position);
        Assert.Equal(Game.Player.rotation, GameObject.Find("Body").transform.rotation);
    }

    [Fact]
    public void RetroSizeRendersEveryFrameAtItsClampedResolution()
    {
        Game.Load("World");
        var retro = Game.Get<RetroSize>("PlayerCamera");
        Game.Run("0.1");
        // 0.1 s after loading, the camera has blitted to the screen at the default 160x144, which
        // Graphics.Blit records in Engine.shown.
        Assert.Equal("160x144", Engine.shown);
        retro.horizontalResolution = 5000;
        retro.verticalResolution = 0;
        Game.Run("0.02");
        // Out-of-range settings are clamped on the next frame, 5000 down to 2048 and 0 up to 1,
        // and the screen shows 2048x1.
        Assert.Equal((2048, 1), (retro.horizontalResolution, retro.verticalResolution));
        Assert.Equal("2048x1", Engine.shown);
    }

    [Fact]
    public void CombineMeshesMergesItsChildrenOnStart()
    {
        Game.Load("World");
        Game.Run("0.1");
        GameObject combined = GameObject.Find("CombinedMeshes");
        Mesh mesh = combined.GetComponent<MeshFilter>().mesh;
        Assert.Equal(12, mesh.vertices.Length);
        // The second group, 4 to 7, is the first 0, 1, 2, 0, 2, 3 shifted by the 4 vertices
        // already added, as CombineMeshes offsets each mesh's triangles by the vertex count so
        // far.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.triangles.Take(12));
        Assert.Contains(new Vector3(5, 1, 5), mesh.vertices);
        Assert.True(combined.activeSelf);
        // The combined object stays active while no object named quad can be found afterwards.
        Assert.Null(GameObject.Find("quad"));
    }
}
