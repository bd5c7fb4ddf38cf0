using System;
using System.Linq;
using Fabric;
using Priravia.Behaviours.AttackPatterns;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>The boss managers, each on the objects it looks up, driven as its level drives it.</summary>
public class BossTests
{
    [Fact]
    public void Boss1OpensItsSkullToShootWhenItsAttackTimerRunsOut()
    {
        InLevel.Enter(() => InLevel.Player(0, new Vector2(45f, 10f)));
        Rig.Capture();
        GameObject boss = Skull("Boss1", null, typeof(MoveTo));
        Rig.Add(boss, typeof(Boss1Manager));
        Rig.Wake(boss);
        AngleFade skull = Child(boss, "Skull", "Top").GetComponent<AngleFade>();

        boss.GetComponent<Boss1Manager>().OnLevelStarted();
        Rig.Run(1.9f);
        Assert.False(Posted("Sfx/Boss1/BulletLaunch") || skull.IsFading());
        // The bullet is not spawned: its prefab is scene content not written.
        Rig.Run(0.2f, () => Posted("Sfx/Boss1/BulletLaunch"));
        Assert.True(Posted("Sfx/Boss1/BulletLaunch"));
        Assert.True(skull.IsFading());
    }

    [Fact]
    public void Boss3PassesToTheNextStageWhenAPartLevelIsCompleted()
    {
        Boss3Manager manager = Boss3();
        manager.InitLayout(-1);
        Assert.Equal(Boss3Stage.BothHands, manager.Stage);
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
        manager.OnLayoutEnd(Boss3Manager.RIGHT_ARM_INDEX);
        manager.InitLayout(Boss3Manager.RIGHT_ARM_INDEX);
        Assert.Equal(Boss3Stage.LeftHand, manager.Stage);
        manager.OnLayoutEnd(Boss3Manager.FINAL_FORM_INDEX);
        manager.InitLayout(Boss3Manager.FINAL_FORM_INDEX);
        Assert.Equal(Boss3Stage.LeftHand, manager.Stage);
        manager.InitLayout(-1);
        Assert.Equal(Boss3Stage.BothHands, manager.Stage);
    }

    private static Boss3Manager Boss3()
    {
        Rig.Boot();
        Rig.Wake(Rig.Obj("CutsceneSounds", null, null, typeof(CutsceneSoundsManager)));
        foreach (Boss3Stage stage in Enum.GetValues(typeof(Boss3Stage)))
        {
            GameObject marker = Rig.Obj(stage.ToString(), null, null, typeof(AreaMarker));
            Rig.Set(marker.GetComponent<AreaMarker>(), "key", stage + "Attacks");
            Rig.Obj("Position", Rig.Obj("AttackPositions", marker, null), null);
            Rig.Wake(marker);
        }
        GameObject boss = Rig.Obj("Boss3", null, null, typeof(Boss3Manager));
        foreach (string part in new[] { "Boss3LeftArm", "Boss3RightArm", "Body" }) Rig.Obj(part, boss, null);
        GameObject head = Rig.Obj("Head", boss, null);
        Rig.Obj("Blocks", head, null);
        Rig.Obj("Explosions", head, null);
        GameObject core = Rig.Obj("Core", head, null);
        GameObject pulse = Rig.Obj("PulseEmitter", core, null, typeof(PulseEmitter));
        Rig.Obj("PulseSprite", pulse, null, typeof(SpriteOpacityFade));
        Rig.Obj("Orb", pulse, "AnimatedSprite", typeof(SizeFade));
        Rig.Obj("Particles", Rig.Obj("ChargeParticles", core, null, typeof(SpriteOpacityFade), typeof(SizeUniformFade), typeof(EnergyChargeAura)), "ParticlesChild", typeof(ParticleSystem));
        Rig.Obj("RingEmitter", core, null, typeof(ParticleSystem));
        Rig.Wake(boss);
        return boss.GetComponent<Boss3Manager>();
    }

    [Fact]
    public void Boss4FiresItsLaserThenDivesIntoTheLavaWhenTheLevelStarts()
    {
        Rig.Boot();
        Camera();
        GameObject parent = Rig.Obj("Boss4Parent", null, null);
        Rig.Obj("BadBody", parent, null);
        Rig.Obj("BadOneShot", parent, null, typeof(ParticleSystem));
        GameObject boss = Skull("Boss4", parent, typeof(PositionFade));
        Rig.Obj("LavaParticles", Child(boss, "Skull", "Top"), null, typeof(ParticleSystem));
        Rig.Add(boss, typeof(Boss4Manager));
        Rig.Wake(parent);
        GameObject laser = Child(boss, "Skull", "Laser");
        Assert.False(laser.activeInHierarchy);

        boss.GetComponent<Boss4Manager>().OnLevelStarted();
        Rig.Run(4f, () => laser.activeInHierarchy);
        Assert.True(laser.activeInHierarchy);
        Assert.False(Posted("Sfx/Boss4/EnterLava"));
        Rig.Run(10f, () => Posted("Sfx/Boss4/EnterLava"));
        Assert.False(laser.activeInHierarchy);
        Assert.True(Posted("Sfx/Boss4/EnterLava"));
        Rig.Run(3.1f);
        Assert.Equal(new Vector3(-16f, -23f, 0f), boss.transform.localPosition);
    }

    [Fact]
    public void Boss4bPassesToTheNextStageOnceItsPoolOfAttacksHasRun()
    {
        Rig.Boot();
        Camera();
        Layout.CreateDialogText();
        GameObject pool = Rig.Obj("Pool", Rig.Obj("Patterns", null, null, typeof(AttackPatternManager)), null, typeof(AttackPatternPool));
        MaterialOpacityFade[] attacks = { Attack(pool), Attack(pool) };
        Rig.Wake(pool.transform.parent.gameObject);
        Boss4bManager manager = Boss4b(2);
        int completed = 0;
        manager.StageComplete += () => completed++;

        manager.InitLayout(0);
        manager.OnCutsceneComplete();
        manager.OnLevelStarted();
        Rig.Run(20f, () => attacks[0].CurrentValue > 0f);
        Assert.Equal(0f, attacks[1].CurrentValue);
        Rig.Run(20f, () => attacks[1].CurrentValue > 0f);
        Assert.Equal(0, manager.Stage);
        Rig.Run(20f, () => manager.Stage > 0);
        Assert.Equal(1, manager.Stage);
        Assert.Equal(1, completed);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void Boss4bRestartedAtAStageShowsOnlyTheOrbsOfTheStagesLeft()
    {
        Rig.Boot();
        Boss4bManager manager = Boss4b(6);
        manager.InitLayout(2);
        manager.OnCutsceneComplete();
        Rig.Run(0.1f);
        bool[] shown = manager.GetComponentsInChildren<Boss4bPatternOrb>().Select(o => o.GetComponent<VerticalVariation>().Active).ToArray();
        Assert.Equal(new[] { true, true, false, false, false, false }, shown);
    }

    /// <summary>The final boss with its body and orbs.</summary>
    private static Boss4bManager Boss4b(int orbCount)
    {
        GameObject boss = Rig.Obj("Boss4b", null, null, typeof(Boss4bManager));
        GameObject body = Rig.Obj("BadBody", boss, null, typeof(SpriteRenderer), typeof(SharedMaterialOpacityFade), typeof(PositionFade), typeof(VerticalVariation), typeof(Boss4bBody));
        Rig.Obj("Particles", body, "ParticlesChild", typeof(ParticleSystem));
        foreach (string arm in new[] { "BadLeftArm", "BadRightArm" })
        {
            Rig.Obj("Particles", Rig.Obj(arm, body, null, typeof(AngleFade), typeof(AngleVariation)), "ParticlesChild", typeof(ParticleSystem));
        }
        Rig.Obj("BadSpawnPosition", boss, null);
        Rig.Obj("PatternOrbsFinalPosition", boss, null);
        GameObject orbs = Rig.Obj("PatternOrbs", boss, null);
        for (int i = 0; i < orbCount; i++)
        {
            GameObject orb = Rig.Obj("Orb", orbs, null, typeof(PositionFade), typeof(HorizontalVariation), typeof(VerticalVariation), typeof(Boss4bPatternOrb));
            Rig.Set(orb.GetComponent<VerticalVariation>(), "startsActive", false);
            Rig.Obj("NormalParticles", orb, null, typeof(ParticleSystem));
            Rig.Obj("ActivationParticles", orb, null, typeof(ParticleSystem));
        }
        Rig.Wake(boss);
        return boss.GetComponent<Boss4bManager>();
    }

    private static MaterialOpacityFade Attack(GameObject pool)
    {
        GameObject element = Rig.Obj("Scenery", Rig.Obj("Pattern", pool, null, typeof(AttackPattern)), null, typeof(MaterialOpacityFade), typeof(SceneryAttack));
        Rig.Set(element.GetComponent<MaterialOpacityFade>(), "material", new Material());
        return element.GetComponent<MaterialOpacityFade>();
    }

    private static GameObject Child(GameObject root, params string[] path)
    {
        Transform t = root.transform;
        foreach (string name in path) t = t.GetChildWithName(name);
        return t.gameObject;
    }

    private static bool Posted(string eventName) => EventManager.Instance.PostedEvents.Any(e => e.EventName == eventName);

    /// <summary>The skull a SkullBossManager looks up under it.</summary>
    private static GameObject Skull(string name, GameObject parent, params Type[] components)
    {
        GameObject boss = Rig.Obj(name, parent, null, components);
        GameObject skull = Rig.Obj("Skull", boss, "Enemy", typeof(VerticalVariation), typeof(HorizontalVariation));
        Rig.Obj("BulletSpawnLocation", skull, null);
        Rig.Obj("Laser", skull, "Enemy Laser", typeof(Resize));
        Rig.Obj("LaserParticles", skull, "ParticlesChild", typeof(ParticleSystem));
        GameObject orb = Rig.Obj("LaserEnergyOrb", skull, null, typeof(SpriteOpacityFade), typeof(SizeUniformFade));
        Rig.Obj("OrbParticles", orb, "ParticlesChild", typeof(ParticleSystem));
        GameObject top = Rig.Obj("Top", skull, "Enemy", typeof(PositionFade), typeof(AngleFade));
        Rig.Obj("Bot", top, "Enemy", typeof(AngleFade), typeof(AngleVariation));
        Rig.Obj("Aura", top, "LightChild", typeof(SpriteColorFade), typeof(SpriteOpacityFade), typeof(OpacityVariation));
        return boss;
    }

    /// <summary>The main camera, which bosses shake.</summary>
    private static void Camera()
    {
        GameObject camera = Rig.Obj("MainCamera", null, null, typeof(MoveTo), typeof(MainCamera));
        Rig.Obj("CameraChild", camera, null, typeof(UnityEngine.Camera), typeof(CameraVariationInterference));
        Rig.Wake(camera);
    }
}
