/*
 * Builds the last part of the third boss from a table of child paths and component types, then
 * checks two things: a level run in which the companion's beam is pushed back to 0 and fades, and
 * a shock wave that sits on its active layer only while it is active. Boss3b walks each path and
 * reuses the children already made, so shared parents such as LaserFight are created once. It then
 * adds the listed components and gives both orbs a material. The laser test enters level "3-Ge"
 * and waits on the level state and the fight's progress, while the shock-wave test needs only Boot
 * and one object.
 */
using System;
using System.Collections.Generic;
using Fabric;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>The laser fight of the last part of the third boss, and its shock waves.</summary>
public class Boss3bTests : SceneTest
{
    /// <summary>
    /// Short aliases that keep the Parts table readable.
    /// </summary>
    private static readonly Type PS = typeof(ParticleSystem), Opacity = typeof(SpriteOpacityFade), Size = typeof(SizeFade);
    /// <summary>
    /// Both lasers get the same component set; their sprite and particle children are added per
    /// laser in Boss3b.
    /// </summary>
    private static readonly Type[] Laser = { typeof(CustomFloatValueFade), Size, typeof(HeightVariation), typeof(Boss3bLaser) };
    /// <summary>
    /// A shock wave's components, shared by the table's two waves and the standalone wave of the
    /// second test.
    /// </summary>
    private static readonly Type[] Wave = { Size, Opacity, typeof(ShockWave) };

    /// <summary>The children the manager and its parts look up, by path; a child named after a tag has that tag.</summary>
    private static readonly (string, Type[])[] Parts =
    {
        ("LaserFight/BouLaser", Laser), ("LaserFight/BossLaser", Laser),
        ("LaserFight/BouLaserChargeParticles/ParticlesChild", new[] { PS }),
        ("LaserFight/BossLaserChargeParticles/ParticlesChild", new[] { PS }),
        ("LaserFight/LaserClash", new[] { PS }),
        ("BouShield", new[] { typeof(PositionFade), Opacity, Size, typeof(SizeVariation) }),
        ("BouFinalFader", new[] { Size, typeof(PositionFade) }),
        ("BouDeathShockWave", Wave),
        ("BossBody/LeftShoulder/Arm/ParticlesChild", new[] { PS }), ("BossBody/LeftShoulder", new[] { typeof(Boss3bArm) }),
        ("BossBody/RightShoulder/Arm/ParticlesChild", new[] { PS }), ("BossBody/RightShoulder", new[] { typeof(Boss3bArm) }),
        ("ShrinkingParts/RotatingShrinkingParts", new Type[0]),
        ("ShrinkingParts/RingParticles", new[] { PS }), ("ShrinkingParts/FinalExplosionParticles", new[] { PS }),
        ("SuperAttack/ShockWave", Wave), ("SuperAttack/Collider", new[] { typeof(SpriteColorFade) }),
        ("SuperAttack/Particles/ParticlesChild", new[] { PS }), ("SuperAttack/Particles", new[] { PS }),
        ("LightOrb/RealLightChild", new[] { typeof(LightIntensityFade) }), ("LightOrb/ParticlesChild", new[] { PS }),
        ("LightOrb", new[] { typeof(MaterialOpacityFade) }),
        ("ShadowOrb/RealLightChild", new[] { typeof(LightIntensityFade) }),
        ("ShadowOrb/ParticlesChild/ParticlesChild", new[] { PS }),
        ("ShadowOrb/PulseSprite", new[] { Size, Opacity }), ("ShadowOrb/AnimatedSprite", new[] { typeof(SizeVariation), Size }),
        ("ShadowOrb", new[] { typeof(PositionFade), typeof(MaterialOpacityFade), typeof(PulseEmitter) }),
        ("DarkEruptions", new Type[0]), ("Plantorches", new Type[0]), ("PlantorchesParticles", new Type[0]),
    };

    [Fact]
    public void Boss3bLosesTheLaserFightOnceItsBeamIsPushedBackWithNoTorchLit()
    {
        GameObject boss = null;
        // The lambda builds the scene that level "3-Ge" expects, with the player placed well left
        // of the origin.
        Level level = EnterLevel(() =>
        {
            CreatePlayer(0, new Vector2(-10f, 0f));
            Create("DialogPosition", null, null, typeof(DialogPosition));
            boss = Boss3b();
        }, "3-Ge");
        Boss3bManager manager = boss.GetComponent<Boss3bManager>();
        Boss3bLaser bouLaser = Child(boss, "LaserFight", "BouLaser").GetComponent<Boss3bLaser>();

        // The intro: Bou takes his place behind the shield and speaks, then both beams fire and clash.
        Run(30f, () => level.LevelState == LevelState.CutsceneComplete);
        // The count is two because Bou's beam and the boss's beam each fire once before they
        // clash.
        Assert.Equal(2, Count("Sfx/Boss3b/LaserFire", EventAction.PlaySound));
        // The fight opens with Bou's side of the bar at 0.33.
        Assert.Equal(0.33f, manager.LaserFightProgress);
        Assert.True(Vector2.Distance(Child(boss, "BouShield").transform.position, Bou.Instance.transform.position) < 1f);

        // Started by the player, the fight pushes the companion's beam back by 0.006 of the bar a
        // second with no torch lit; at 0 the companion's beam disappears.
        Input.PressKey(KeyCode.Space);
        Run(1f);
        // Worked example: 0.33 - 0.006 × 1 s = 0.324, and the range allows about ±0.001 for step
        // timing.
        Assert.InRange(manager.LaserFightProgress, 0.3235f, 0.3255f);
        Assert.False(bouLaser.IsFading());
        // At 0.006 a second, 0.33 runs out after 55 s, so a 60 s limit is enough.
        Run(60f, () => manager.LaserFightProgress == 0f);
        // One more step lets the manager act on the progress having reached 0 before the fade is
        // checked.
        Run(Step);
        Assert.True(bouLaser.IsFading());
    }

    [Fact]
    public void ShockWaveIsOnItsActiveLayerUntilItHasFaded()
    {
        Boot();
        GameObject wave = Create("ShockWave", null, null, Wave);
        // The wave starts on Enemies so the test can see it switch to PlayerTriggers and back.
        wave.layer = (int)Layer.Enemies;
        Set(wave.GetComponent<ShockWave>(), "activeLayer", Layer.PlayerTriggers);
        Wake(wave);
        wave.GetComponent<ShockWave>().Activate(1f);
        Assert.Equal((int)Layer.PlayerTriggers, wave.layer);
        // This runs a little past the 1f passed to Activate, after which the wave must be back on
        // its original layer.
        Run(1.1f);
        Assert.Equal((int)Layer.Enemies, wave.layer);
    }

    /// <summary>The boss with its parts (and each laser's).</summary>
    private static GameObject Boss3b()
    {
        GameObject boss = Create("Boss3b", null, null, typeof(Boss3bManager));
        // The static table is copied into a list, so the per-laser entries added below never grow
        // Parts across tests.
        var parts = new List<(string, Type[])>(Parts);
        foreach (string laser in new[] { "BouLaser", "BossLaser" })
        {
            foreach (string sprite in new[] { "LaserBase", "LaserBeam", "LaserTip" }) parts.Add(($"LaserFight/{laser}/{sprite}", new[] { Opacity }));
            parts.Add(($"LaserFight/{laser}/LaserParticles", new[] { PS }));
        }
        // Entries are applied in order, so a path listed after one of its descendants finds the
        // existing object and only adds components to it.
        foreach ((string path, Type[] components) in parts)
        {
            GameObject at = boss;
            foreach (string name in path.Split('/'))
                at = at.transform.GetChildWithName(name)?.gameObject ?? Create(name, at, name.EndsWith("Child") || name == "AnimatedSprite" ? name : null);
            Add(at, components);
        }
        // Each orb's MaterialOpacityFade is given a Material, since none is set up by the builder
        // itself.
        foreach (string orb in new[] { "LightOrb", "ShadowOrb" }) Set(Child(boss, orb).GetComponent<MaterialOpacityFade>(), "material", new Material());
        return boss;
    }
}
