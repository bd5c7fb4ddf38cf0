/*
 * Drives the boss managers: the first boss's intro and fight, the third boss's stage rules, the
 * lava skull's whole level, and the final boss's attack pool and orbs. Each test builds the named
 * children its manager looks up, using Create and the builders Skull, BadBody and Boss4b. It then
 * either enters a level and runs frames until a condition holds, or calls the manager's entry
 * points directly in the order a level would. Curves fills the managers' animation curves by
 * reflection, and Find returns the first live object of a type or null, which the polling
 * conditions rely on.
 */
using System;
using System.Linq;
using System.Reflection;
using Fabric;
using Priravia.Behaviours;
using Priravia.Behaviours.AttackPatterns;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;
using Xunit;

/// <summary>The boss managers, each on the objects it looks up, driven as its level drives it.</summary>
public class BossTests : SceneTest
{
    [Fact]
    public void Boss1SpawnsInItsIntroThenShootsAndGetsBouToDropAFruit()
    {
        Player player = null;
        GameObject boss = null;
        Animator spawn = null;
        Level level = EnterLevel(() =>
        {
            // The player, portal, fruit spawn and fruit drop positions matter: the drop at (34,
            // 10) is where the fruit is later expected to land.
            player = CreatePlayer(0, new Vector2(30f, 10f));
            CreatePortal(new Vector2(70f, 10f));
            Create("FruitSpawn", null, null, typeof(Boss1FruitSpawnLocation)).transform.position = new Vector3(35f, 20f, 0f);
            Create("FruitDrop", null, null, typeof(Boss1FruitDropLocation)).transform.position = new Vector3(34f, 10f, 0f);
            boss = Skull("Boss1", null, typeof(MoveTo));
            Boss1Manager manager = Add(boss, typeof(Boss1Manager)).GetComponent<Boss1Manager>();
            Curves(manager);
            spawn = Create("Spawn", null, null, typeof(Animator)).GetComponent<Animator>();
            // The spawn animator is given a "Spawn" state for the manager to play during the
            // intro.
            spawn.AddBehaviour(new StandardStateBehaviour(), "Spawn");
            Set(manager, "bossSpawnAnimator", spawn);
            // Each of the four fade fields gets its own object, so the manager's fades run
            // independently.
            foreach (string fade in new[] { "backgroundFade", "bossBodyFade", "bossArmFade", "bossHandFade" })
                Set(manager, fade, Create(fade, null, null, typeof(SpriteOpacityFade)).GetComponent<SpriteOpacityFade>());
        }, "1-D");

        // Kora lands by the player; the boss spawns and screams, and its scream clip ends.
        Run(60f, () => Posted("Sfx/Boss1/ScreamIntro"));
        Assert.True(Posted("Sfx/Cutscene/KoraLanding"));
        // Switching the animator to Default plays the part of the spawn clip ending, which lets
        // the cutscene reach CutsceneComplete.
        spawn.Play("Default");
        Run(10f, () => level.LevelState == LevelState.CutsceneComplete);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Kora>());
        Assert.True(player.gameObject.activeInHierarchy && boss.transform.GetChildWithName("Skull").gameObject.activeInHierarchy);

        // The fight: two seconds in, a bullet flies left; the boss goes on shooting as Bou takes a fruit to its drop place.
        Input.PressKey(KeyCode.Space);
        // This waits until the first bullet exists; it should appear about two seconds into the
        // fight, inside the 2.5 s limit.
        Run(2.5f, () => Find<Boss1Bullet>() != null);
        Boss1Bullet bullet = Find<Boss1Bullet>();
        float x = bullet.transform.position.x;
        Run(0.2f);
        // The x coordinate sampled before and after 0.2 s must decrease, which is what shows the
        // bullet moving left.
        Assert.True(bullet.transform.position.x < x);
        // A fruit moved onto the PlayerBullets layer marks it as dropped and now able to hit the
        // boss.
        Run(15f, () => Find<Boss1Fruit>()?.gameObject.layer == (int)Layer.PlayerBullets);
        Boss1Fruit fruit = Find<Boss1Fruit>();
        // Once dropped, the fruit must have no parent and sit exactly on the drop location.
        Assert.Null(fruit.transform.parent);
        Assert.Equal(new Vector2(34f, 10f), (Vector2)fruit.transform.position);
        Assert.True(Posted("Sfx/Boss1/FruitSpawn"));
        Assert.True(Count("Sfx/Boss1/BulletLaunch", EventAction.PlaySound) > 1);
    }

    [Fact]
    public void Boss3PassesToTheNextStageWhenAPartLevelIsCompleted()
    {
        Boss3Manager manager = Boss3();
        // -1 is a fresh entry, which starts with both hands.
        manager.InitLayout(-1);
        Assert.Equal(Boss3Stage.BothHands, manager.Stage);
        // Each completed part is fed in sequence and depends on the one before: left arm →
        // RightHand, right arm → Head, head → Final.
        int[] completed = { Boss3Manager.LEFT_ARM_INDEX, Boss3Manager.RIGHT_ARM_INDEX, Boss3Manager.HEAD_INDEX };
        Boss3Stage[] next = { Boss3Stage.RightHand, Boss3Stage.Head, Boss3Stage.Final };
        for (int i = 0; i < completed.Length; i++)
        {
            manager.OnLayoutEnd(completed[i]);
            manager.InitLayout(completed[i]);
            Assert.Equal(next[i], manager.Stage);
        }
    }

    [Fact]
    public void Boss3KeepsTheArmLeftStandingAndStartsOverOnAFreshEntry()
    {
        Boss3Manager manager = Boss3();
        manager.InitLayout(-1);
        // Ending the right arm first leaves the left hand as the stage.
        manager.OnLayoutEnd(Boss3Manager.RIGHT_ARM_INDEX);
        manager.InitLayout(Boss3Manager.RIGHT_ARM_INDEX);
        Assert.Equal(Boss3Stage.LeftHand, manager.Stage);
        // Completing the final-form layout while the left arm still stands does not move the stage
        // on.
        manager.OnLayoutEnd(Boss3Manager.FINAL_FORM_INDEX);
        manager.InitLayout(Boss3Manager.FINAL_FORM_INDEX);
        Assert.Equal(Boss3Stage.LeftHand, manager.Stage);
        // A fresh entry (-1) resets the stage to BothHands even after progress.
        manager.InitLayout(-1);
        Assert.Equal(Boss3Stage.BothHands, manager.Stage);
    }

    private static Boss3Manager Boss3()
    {
        Boot();
        Wake(Create("CutsceneSounds", null, null, typeof(CutsceneSoundsManager)));
        // For every Boss3Stage value, an AreaMarker keyed "<Stage>Attacks" is created, with one
        // Position under its AttackPositions child, and woken.
        foreach (Boss3Stage stage in Enum.GetValues(typeof(Boss3Stage)))
        {
            GameObject marker = Create(stage.ToString(), null, null, typeof(AreaMarker));
            Set(marker.GetComponent<AreaMarker>(), "key", stage + "Attacks");
            Create("Position", Create("AttackPositions", marker, null), null);
            Wake(marker);
        }
        GameObject boss = Create("Boss3", null, null, typeof(Boss3Manager));
        foreach (string part in new[] { "Boss3LeftArm", "Boss3RightArm", "Body" }) Create(part, boss, null);
        GameObject head = Create("Head", boss, null);
        Create("Blocks", head, null);
        Create("Explosions", head, null);
        GameObject core = Create("Core", head, null);
        GameObject pulse = Create("PulseEmitter", core, null, typeof(PulseEmitter));
        Create("PulseSprite", pulse, null, typeof(SpriteOpacityFade));
        // The orb is tagged "AnimatedSprite" for lookup.
        Create("Orb", pulse, "AnimatedSprite", typeof(SizeFade));
        // ChargeParticles under the core carries the charge aura, and its Particles child is
        // tagged ParticlesChild.
        Create("Particles", Create("ChargeParticles", core, null, typeof(SpriteOpacityFade), typeof(SizeUniformFade), typeof(EnergyChargeAura)), "ParticlesChild", typeof(ParticleSystem));
        Create("RingEmitter", core, null, typeof(ParticleSystem));
        Wake(boss);
        return boss.GetComponent<Boss3Manager>();
    }

    [Fact]
    public void LavaSkullRisesFiresDivesThenEndsTheLevelOnceTheLavaStops()
    {
        GameObject boss = null;
        Player kora = null;
        Switch lavaSwitch = null;
        Level level = EnterLevel(() =>
        {
            // Kora at the origin matters later, when the switch is moved onto her.
            kora = CreatePlayer(0, Vector2.zero);
            GameObject parent = Create("Boss4Parent", null, null);
            BadBody(parent);
            Create("BadOneShot", parent, null, typeof(ParticleSystem));
            boss = Skull("Boss4", parent, typeof(PositionFade));
            Create("LavaParticles", Child(boss, "Skull", "Top"), null, typeof(ParticleSystem));
            Curves(Add(boss, typeof(Boss4Manager)).GetComponent<Boss4Manager>());
            GameObject lava = Create("Lava", null, null, typeof(Triggerable), typeof(TranslatingObject), typeof(CollisionNotifier));
            // The lava answers to the "lava" tag that the switch below triggers, and rises by 5
            // units.
            lava.GetComponent<Triggerable>().tagsList = "lava";
            Set(lava.GetComponent<TranslatingObject>(), "moveY", 5f);
            Create("LavaSoundContainer", lava, null, typeof(FollowObject));
            Create("BossSpawnParticles", Create("LavaTop", lava, null), null, typeof(ParticleSystem));
            Create("DialogPosition", null, null, typeof(DialogPosition));
            lavaSwitch = CreateTrigger<Switch>("Switch", new Vector2(0f, 5f), "lava");
        }, "4-F");
        GameObject laser = Child(boss, "Skull", "Laser");
        // The skull rises from the lava and screams; then the player's first move starts the level.
        Run(10f, () => level.LevelState == LevelState.CutsceneComplete);
        Assert.True(Posted("Sfx/Boss4/Scream"));
        Input.PressKey(KeyCode.Space);
        // An active laser marks the skull's firing; by then the player's key press must have
        // started the level.
        Run(4f, () => laser.activeInHierarchy);
        Assert.Equal(LevelState.LevelStarted, level.LevelState);
        Run(10f, () => Posted("Sfx/Boss4/EnterLava"));
        Assert.False(laser.activeInHierarchy);
        Run(3.1f);
        // After the dive, the boss is checked at a fixed local position under its parent.
        Assert.Equal(new Vector3(-16f, -23f, 0f), boss.transform.localPosition);

        // The lava rises to its end, where the skull's end script runs: the bad one kills it.
        Assert.False(Posted("Sfx/Boss4/LastMove"));
        // Putting the switch on Kora triggers the lava, whose rise leads to the skull's end
        // script.
        lavaSwitch.transform.position = kora.transform.position;
        Run(60f, () => level.LevelState == LevelState.PortalReached);
        Assert.True(Posted("Sfx/Boss4/Death"));
        Assert.True(level.SaveData.complete);
        // This waits until the engine's next layout is the level's first next level.
        Run(20f, () => GameEngine.Instance.NextLayout == level.NextLevels[0]);
        Assert.Same(level.NextLevels[0], GameEngine.Instance.NextLayout);
    }

    [Fact]
    public void Boss4bPassesToTheNextStageOnceItsPoolOfAttacksHasRun()
    {
        Boot();
        Layout.CreateDialogText();
        // Two patterns sit in one pool under an AttackPatternManager; the parent is woken only
        // after both exist.
        GameObject pool = Create("Pool", Create("Patterns", null, null, typeof(AttackPatternManager)), null, typeof(AttackPatternPool));
        // Each pattern's scenery fade starts at 0, so a CurrentValue above 0 marks that pattern as
        // run.
        MaterialOpacityFade[] attacks = { Attack(pool), Attack(pool) };
        Wake(pool.transform.parent.gameObject);
        Boss4bManager manager = Boss4b(2);
        int completed = 0;
        manager.StageComplete += () => completed++;

        // The calls mirror a level's order: layout init, cutscene end, then level start.
        manager.InitLayout(0);
        manager.OnCutsceneComplete();
        manager.OnLevelStarted();
        Run(20f, () => attacks[0].CurrentValue > 0f);
        // When the first attack starts, the second is still at 0, which shows the pool runs them
        // one at a time.
        Assert.Equal(0f, attacks[1].CurrentValue);
        Run(20f, () => attacks[1].CurrentValue > 0f);
        Assert.Equal(0, manager.Stage);
        // Once both attacks have run, the stage moves to 1, StageComplete fires once and no
        // pattern stays active.
        Run(20f, () => manager.Stage > 0);
        Assert.Equal(1, manager.Stage);
        Assert.Equal(1, completed);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void Boss4bRestartedAtAStageShowsOnlyTheOrbsOfTheStagesLeft()
    {
        Boot();
        Boss4bManager manager = Boss4b(6);
        // With six orbs and a restart at stage 2, only the first two orbs' vertical variations end
        // up active.
        manager.InitLayout(2);
        manager.OnCutsceneComplete();
        Run(0.1f);
        bool[] shown = manager.GetComponentsInChildren<Boss4bPatternOrb>().Select(o => o.GetComponent<VerticalVariation>().Active).ToArray();
        Assert.Equal(new[] { true, true, false, false, false, false }, shown);
    }

    /// <summary>The final boss with its body and orbs.</summary>
    private static Boss4bManager Boss4b(int orbCount)
    {
        GameObject boss = Create("Boss4b", null, null, typeof(Boss4bManager));
        BadBody(boss);
        Create("BadSpawnPosition", boss, null);
        Create("PatternOrbsFinalPosition", boss, null);
        GameObject orbs = Create("PatternOrbs", boss, null);
        for (int i = 0; i < orbCount; i++)
        {
            GameObject orb = Create("Orb", orbs, null, typeof(PositionFade), typeof(HorizontalVariation), typeof(VerticalVariation), typeof(Boss4bPatternOrb));
            // Every orb starts inactive, so only the orbs the manager activates show as active.
            Set(orb.GetComponent<VerticalVariation>(), "startsActive", false);
            Create("NormalParticles", orb, null, typeof(ParticleSystem));
            Create("ActivationParticles", orb, null, typeof(ParticleSystem));
        }
        Wake(boss);
        return boss.GetComponent<Boss4bManager>();
    }

    private static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>The manager's animation curves, straight lines, as the scene sets them.</summary>
    private static void Curves(Component manager)
    {
        // Every non-public instance field of type AnimationCurve is set to a straight line from
        // (0, 0) to (1, 1) with slope 1 at both ends. GetFields does not return private fields
        // declared in base classes, so only curves the manager's own type declares, or inherits as
        // non-private, are set.
        foreach (FieldInfo field in manager.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            if (field.FieldType == typeof(AnimationCurve)) field.SetValue(manager, new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)));
    }

    /// <summary>The bad one's body with its arms.</summary>
    private static void BadBody(GameObject parent)
    {
        // The body carries both a shared-material fade and a position fade, plus a particles child
        // tagged ParticlesChild.
        GameObject body = Create("BadBody", parent, null, typeof(SpriteRenderer), typeof(SharedMaterialOpacityFade), typeof(PositionFade), typeof(VerticalVariation), typeof(Boss4bBody));
        Create("Particles", body, "ParticlesChild", typeof(ParticleSystem));
        foreach (string arm in new[] { "BadLeftArm", "BadRightArm" })
        {
            Create("Particles", Create(arm, body, null, typeof(AngleFade), typeof(AngleVariation)), "ParticlesChild", typeof(ParticleSystem));
        }
    }

    /// <summary>
    /// A pattern under the pool, whose scenery fade starts at 0.
    /// </summary>
    private static MaterialOpacityFade Attack(GameObject pool) => EnemyTests.Scenery("Scenery", Create("Pattern", pool, null, typeof(AttackPattern)), 0f);

    /// <summary>The skull a SkullBossManager looks up under it.</summary>
    private static GameObject Skull(string name, GameObject parent, params Type[] components)
    {
        // Components passed in, such as MoveTo or PositionFade, go on the boss root; the skull and
        // its parts are its children.
        GameObject boss = Create(name, parent, null, components);
        GameObject skull = Create("Skull", boss, "Enemy", typeof(VerticalVariation), typeof(HorizontalVariation));
        Create("BulletSpawnLocation", skull, null);
        // The laser is created with the tag string "Enemy Laser" and a Resize, alongside the
        // skull's particles and energy orb.
        Create("Laser", skull, "Enemy Laser", typeof(Resize));
        Create("LaserParticles", skull, "ParticlesChild", typeof(ParticleSystem));
        GameObject orb = Create("LaserEnergyOrb", skull, null, typeof(SpriteOpacityFade), typeof(SizeUniformFade));
        Create("OrbParticles", orb, "ParticlesChild", typeof(ParticleSystem));
        // Top holds the aura and Bot, and it is the object the lava particles are later put under.
        GameObject top = Create("Top", skull, "Enemy", typeof(PositionFade), typeof(AngleFade), typeof(SpriteOpacityFade));
        Create("Bot", top, "Enemy", typeof(AngleFade), typeof(AngleVariation), typeof(SpriteOpacityFade));
        Create("Aura", top, "LightChild", typeof(SpriteColorFade), typeof(SpriteOpacityFade), typeof(OpacityVariation));
        return boss;
    }
}
