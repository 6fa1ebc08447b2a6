// The engine's part: builds the Menu, World and WakeUp scenes from the game's classes, wired as the code
// expects, with working values in the public fields. No art: plain objects stand where the scenes had art.
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Cam.Effects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu, WakeUp and World scenes by creating objects with Make and Add, attaching the
/// game's behaviours and linking their public fields by hand. Each builder sets the links it needs
/// first and calls Fill last. Fill only gives objects to fields that are still null, so the
/// hand-set links survive and the created placeholders can be adjusted afterwards. Register must
/// run before Engine.Load, which looks the builder up by name and wakes the objects only after the
/// builder returns.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The keys are the names given to Engine.Load and SceneManager.LoadScene; Program loads
        // Menu when no argument names another scene.
        Engine.scenes["Menu"] = BuildMenu;
        Engine.scenes["World"] = BuildWorld;
        Engine.scenes["WakeUp"] = BuildWakeUp;
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var o = new GameObject(name);
        // A null parent leaves the object at the root; the position is set afterwards as a local
        // one, so it is relative to the parent when there is one.
        o.transform.SetParent(parent);
        o.transform.localPosition = position;
        return o;
    }

    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component, new() =>
        Make(name, parent, position).AddComponent<T>();

    /// <summary>
    /// Trigger boxes serve the combat and knock-down areas, solid ones the ground and the soldier's
    /// body.
    /// </summary>
    static Collider Box(GameObject o, Vector3 size, bool trigger)
    {
        var box = o.AddComponent<Collider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static Animation Animated(GameObject o, params AnimationClip[] clips)
    {
        var animation = o.AddComponent<Animation>();
        animation.clips.AddRange(clips);
        return animation;
    }

    /// <summary>
    /// Events pair a time within the clip with a method name, so the soldier's 0.8 second run clip
    /// fires FootStep at 0.2 and 0.6 on each loop.
    /// </summary>
    static AnimationClip Clip(string name, float length, bool loop = false, params (float, string)[] events) =>
        new AnimationClip { name = name, length = length, loop = loop, events = events };

    /// <summary>Gives each empty public field of an engine type an object named after the field, under parent;
    /// a clip array gets four clips.</summary>
    static void Fill(object target, Transform parent)
    {
        // Only public instance fields that are null at the call are filled, so value-type fields
        // and fields wired before the call stay as they are. Components outside the UnityEngine
        // namespace, such as the game's own behaviours, are skipped and must be wired by hand. An
        // AudioClip[] field named steps, for example, gets steps1 to steps4.
        foreach (FieldInfo field in target.GetType().GetFields().Where(f => !f.IsStatic && f.GetValue(target) == null))
        {
            Type type = field.FieldType;
            if (type == typeof(AudioClip[]))
                field.SetValue(target, Enumerable.Range(1, 4).Select(i => new AudioClip { name = field.Name + i }).ToArray());
            else if (type == typeof(AudioClip) || type == typeof(Sprite))
                field.SetValue(target, Named((UnityEngine.Object)Activator.CreateInstance(type), field.Name));
            else if (type == typeof(GameObject))
                field.SetValue(target, Make(field.Name, parent));
            else if (type == typeof(Transform))
                field.SetValue(target, Make(field.Name, parent).transform);
            else if (type.IsSubclassOf(typeof(Component)) && type.Namespace == "UnityEngine")
                field.SetValue(target, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(Make(field.Name, parent), null));
        }
    }

    static UnityEngine.Object Named(UnityEngine.Object o, string name)
    {
        o.name = name;
        return o;
    }

    /// <summary>
    /// Program's click input sends its method to the object found by the name Menu, so this name
    /// must stay.
    /// </summary>
    static void BuildMenu() => Add<Menu>("Menu");

    static void BuildWakeUp()
    {
        var scene = Add<WakeUpScene>("WakeUpScene");
        // The canvas and both faders are set before Fill so that it keeps them; the black fader
        // starts fully clear.
        scene.canvas = Make("canvas");
        scene.fader = Add<CanvasGroup>("fader", scene.canvas.transform);
        scene.faderBlack = Add<CanvasGroup>("faderBlack", scene.canvas.transform);
        scene.faderBlack.alpha = 0;
        scene.sceneanim = Animated(Make("sceneanim"), Clip("wakeup", 8));
        Fill(scene, scene.transform);
        // battleAmbience is a source that Fill just created, so this line must follow Fill.
        scene.battleAmbience.volume = 0;
    }

    static void BuildWorld()
    {
        // The ground is centred half a unit down with a height of 1, so its top lies at y 0. Layer
        // 8 yields the grounded mask below, 1 << 8 = 256, so the two must change together.
        GameObject ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
        ground.layer = 8;
        Box(ground, new Vector3(200, 1, 200), false);

        // The player: pivot 1 above the ground, the head above it, then the shaker, the bob, the breathing and the camera.
        GameObject player = Make("Player", null, new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<CharacterController>().size = new Vector3(0.6f, 2, 0.6f);
        var controller = player.AddComponent<fp_Controller>();
        controller.allowMovement = false;
        controller.sphereRadius = 0.3f;
        controller.sphereOffset = 0.8f;
        controller.groundedMask = 1 << ground.layer;
        // Two fp_Camera split the look: this one on the body has allowAxisX, and the one on
        // PlayerCamera has allowAxisY. Status reads yaw from the player's rotation and pitch from
        // the camera's local x angle.
        var camX = player.AddComponent<fp_Camera>();
        camX.allowAxisX = true;
        var turnLoop = player.AddComponent<fp_ArmourTurnLoop>();
        GameObject sounds = Make("playerSounds", player.transform);
        // The turn loop's audio goes under playerSounds, which GameState later receives. Its
        // rattle is silenced after Fill, because Fill is what creates the source.
        Fill(turnLoop, sounds.transform);
        turnLoop.rattleSource.volume = 0;

        GameObject head = Make("Head", player.transform, new Vector3(0, 0.6f, 0));
        var shaker = Add<ImpactFreezeFrame>("ScreenShaker", head.transform);
        shaker.freezeFrameDuration = 0.1f;
        var bob = Add<fp_CameraBobbing>("CameraBob", shaker.transform);
        Fill(bob, sounds.transform);
        var breathing = Add<p_Breathing>("Breathing", bob.transform, new Vector3(0, 0.1f, 0));
        breathing.desiredBobAmount = 0.01f;
        Fill(breathing, breathing.transform);
        // Status finds the camera by the name PlayerCamera, so renaming it breaks the status line.
        GameObject camera = Make("PlayerCamera", breathing.transform);
        var camY = camera.AddComponent<fp_Camera>();
        camY.allowAxisY = true;
        camera.AddComponent<Camera>();
        camera.AddComponent<RetroSize>();
        // This one Animation is shared by combat, health, GameState's intro and both knock-down
        // triggers.
        Animation playerAnim = Animated(camera, Clip("player_getup", 2), Clip("player_dead", 2),
            Clip("player_falltoground", 1), Clip("player_attack1", 0.5f), Clip("player_attack2", 0.5f));

        // Arms, visor and body are roots outside the player's hierarchy and follow it only through
        // these references.
        var arms = Add<FollowHeadPosition>("Arms");
        arms.playerHeadCameraPosition = camera.transform;
        arms.speed = 20;
        arms.lerp = true;
        var visor = Add<VisorFollow>("Visor");
        visor.target = camera.transform;
        visor.smoothSpeed = 15;
        var body = Add<p_FollowBodyYaw>("Body");
        body.target = player.transform;
        body.allowRotation = true;

        foreach (string name in new[] { "fp_armourimpact", "fp_hurt", "fp_shieldimpact" })
            Add<AudioSource>(name);

        // Status finds this object by name and reads Health and GameState from it, so both
        // components must stay on it.
        GameObject stateObject = Make("GameState");
        var state = stateObject.AddComponent<GameState>();
        var health = stateObject.AddComponent<Health>();

        // Combat: the block trigger in front of the player, the attack box further ahead.
        var combat = Add<PlayerCombat>("PlayerCombat_Collider", player.transform, new Vector3(0, 0, 1));
        Box(combat.gameObject, new Vector3(1.6f, 2, 1.6f), true);
        // The attack box sits 0.5 ahead of the block trigger, which is 1 ahead of the pivot, so it
        // is centred 1.5 ahead locally.
        combat.attackCollider = Box(Make("attackCollider", combat.transform, new Vector3(0, 0, 0.5f)), new Vector3(2, 2, 2), true);
        combat.gameState = state;
        combat.screenImpact = shaker;
        combat.playerHealth = health;
        combat.playerAnim = playerAnim;
        // Prefab takes the blood object out of the scene, so only its clones run.
        combat.bloodSprout = Engine.Prefab(Make("bloodSprout"));
        combat.lerpSpeed = 10;
        combat.lerpRotateSpeed = 10;
        Fill(combat, combat.transform);
        // shieldRaisedPos is a Transform that Fill made just before, so this line must follow it.
        combat.shieldRaisedPos.localPosition = new Vector3(0, 0.3f, 0.2f);

        // The battle: a rider, a catapult boulder and the soldiers.
        var rider = Add<HorseRider>("HorseRider");
        rider.target = player.transform;
        rider.moveSpeed = 10;
        rider.spawnPoint = new[] { new Vector3(30, 1, 0), new Vector3(-30, 1, 10), new Vector3(0, 1, 30) }
            .Select(p => Make("riderSpawnPoint", null, p).transform).ToArray();
        // The rider's knock-down trigger lives on horseHolder, which is switched off before the
        // scene is woken; Status prints the rider as hidden while it is off.
        rider.horseHolder = Make("horseHolder", rider.transform);
        KnockDown(rider.horseHolder, new Vector3(1.5f, 2, 3), playerAnim, health);
        rider.horseHolder.SetActive(false);
        Fill(rider, rider.transform);

        // The boulder starts 40 above the origin with its knock-down trigger disabled.
        var boulder = Add<CatapultBoulder>("CatapultBoulder", null, new Vector3(0, 40, 0));
        boulder.target = player.transform;
        boulder.flyingSpeed = 20;
        boulder.trigger = KnockDown(Make("boulderTrigger", boulder.transform), new Vector3(3, 3, 3), playerAnim, health);
        boulder.trigger.enabled = false;
        Fill(boulder, boulder.transform);

        // The soldier is built in full and then taken out of the scene by Engine.Prefab. GameState
        // receives it as aiSoldierObject.
        GameObject soldier = Make("AISoldier");
        var ai = soldier.AddComponent<AISoldier>();
        ai.moveSpeed = 3;
        ai.soldierAnim = Animated(soldier, Clip("brokenknight_enemyrun", 0.8f, true, (0.2f, "FootStep"), (0.6f, "FootStep")),
            Clip("brokenknight_enemyatk1", 1), Clip("brokenknight_enemyatk2", 1), Clip("brokenknight_enemydeath1", 2),
            Clip("brokenknight_enemydeath2", 2), Clip("brokenknight_enemydeath3", 2));
        GameObject soldierCollider = Make("soldierCollider", soldier.transform);
        // The tag is on the child that carries the solid box, not on the soldier's root.
        soldierCollider.tag = "AISoldier";
        ai.soldierCollider = Box(soldierCollider, new Vector3(0.8f, 2, 0.8f), false);
        Fill(ai, soldier.transform);
        var feet = soldier.AddComponent<AISoldierFootstep>();
        // footStepSrc comes from the Fill call just above, so this assignment must follow it.
        feet.footstep = ai.footStepSrc;
        Fill(feet, soldier.transform);
        Engine.Prefab(soldier);

        // The UI: a canvas with the two faders, the damage overlay and the text.
        GameObject canvas = Make("canvas");
        CanvasGroup fader = Add<CanvasGroup>("screenFader", canvas.transform);
        var text = Add<Text>("text", canvas.transform);
        text.color = new Color(1, 1, 1, 0);

        state.canvas = canvas;
        state.screenFader = fader;
        state.text = text;
        state.fadeInDuration = 0.5f;
        state.fadeOutDuration = 1;
        state.playerSounds = sounds;
        state.playerAnimIntro = playerAnim;
        state.controller = controller;
        state.fpCamX = camX;
        state.fpCamY = camY;
        state.playerCombat = combat;
        state.horseRider = rider;
        state.boulder = boulder;
        state.aiSoldierObject = soldier;
        // The four soldier spawn points lie at the corners 15 units out on both horizontal axes.
        state.soldierSpawnPoints = new[] { new Vector3(15, 1, 15), new Vector3(-15, 1, 15), new Vector3(15, 1, -15), new Vector3(-15, 1, -15) }
            .Select(p => Make("soldierSpawnPoint", null, p).transform).ToArray();
        Fill(state, stateObject.transform);
        // introBreathParticles and battleAmbience are objects Fill just made, so these two lines
        // must follow it.
        state.introBreathParticles.SetActive(false);
        state.battleAmbience.volume = 0;

        health.health = Add<Image>("damage", canvas.transform);
        health.currentHealth = 3;
        health.gameState = state;
        health.playerAnim = playerAnim;
        health.screenFader = fader;
        health.screenFaderWhite = Add<CanvasGroup>("screenFaderWhite", canvas.transform);
        health.screenFaderWhite.alpha = 0;
        health.controller = controller;
        health.xCam = camX;
        health.YCam = camY;
        // These reuse sources that Fill already created on GameState, the bob and the turn loop,
        // so those Fill calls must run first. Health and the other owners then drive the same
        // AudioSource objects.
        health.battleAmbientSrc = state.battleAmbience;
        health.armourTurnSrc = turnLoop.rattleSource;
        health.horseRider = rider.gameObject;
        health.catapultBoulder = boulder.gameObject;
        health.armorRattleSrc = bob.fs_ArmourRattle;
        health.footstepSrc = bob.fs_source;
        Fill(health, stateObject.transform);

        // Meshes to merge: three quads under one filter.
        GameObject combined = Make("CombinedMeshes");
        combined.AddComponent<MeshFilter>();
        combined.AddComponent<MeshRenderer>();
        combined.AddComponent<CombineMeshes.ExampleClass>();
        for (int i = 0; i < 3; i++)
            Add<MeshFilter>("quad", combined.transform, new Vector3(i * 2, 0, 5)).sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) },
                triangles = new[] { 0, 1, 2, 0, 2, 3 },
            };
    }

    /// <summary>
    /// Adds the knock-down behaviour and a trigger box of the given size to holder, and returns the
    /// box, which the boulder keeps as its trigger.
    /// </summary>
    static Collider KnockDown(GameObject holder, Vector3 size, Animation playerAnim, Health health)
    {
        var knock = holder.AddComponent<KnockDownPlayer>();
        knock.playerAnim = playerAnim;
        knock.playerHealth = health;
        Fill(knock, holder.transform);
        return Box(holder, size, true);
    }
}
