using System;
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>The laser fight of the last part of the third boss, and its shock waves.</summary>
public class Boss3bTests : SceneTest
{
    private static readonly Type PS = typeof(ParticleSystem), Opacity = typeof(SpriteOpacityFade), Size = typeof(SizeFade);
    private static readonly Type[] Laser = { typeof(CustomFloatValueFade), Size, typeof(HeightVariation), typeof(Boss3bLaser) };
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
    public void Boss3bLosesTheLaserFightOnceItsStartedBeamIsPushedBackWithNoTorchLit()
    {
        Boot();
        GameObject boss = Boss3b();
        Boss3bManager manager = boss.GetComponent<Boss3bManager>();
        Boss3bLaser bouLaser = Child(boss, "LaserFight", "BouLaser").GetComponent<Boss3bLaser>();
        manager.LaserFightProgress = 0.002f;
        Run(0.5f);
        Assert.Equal(0.002f, manager.LaserFightProgress);

        // Started by the level, the fight pushes the companion's beam back by 0.006 of the bar a
        // second with no torch lit; at 0 the companion's beam disappears.
        manager.OnLevelStarted();
        Run(0.2f);
        Assert.InRange(manager.LaserFightProgress, 0.0007f, 0.0009f);
        Assert.False(bouLaser.IsFading());
        Run(0.2f, () => manager.LaserFightProgress == 0f);
        Run(Step);
        Assert.True(bouLaser.IsFading());
    }

    [Fact]
    public void ShockWaveIsOnItsActiveLayerUntilItHasFaded()
    {
        Boot();
        GameObject wave = Create("ShockWave", null, null, Wave);
        wave.layer = (int)Layer.Enemies;
        Set(wave.GetComponent<ShockWave>(), "activeLayer", Layer.PlayerTriggers);
        Wake(wave);
        wave.GetComponent<ShockWave>().Activate(1f);
        Assert.Equal((int)Layer.PlayerTriggers, wave.layer);
        Run(1.1f);
        Assert.Equal((int)Layer.Enemies, wave.layer);
    }

    /// <summary>The boss with its parts (and each laser's), woken.</summary>
    private static GameObject Boss3b()
    {
        GameObject boss = Create("Boss3b", null, null, typeof(Boss3bManager));
        var parts = new List<(string, Type[])>(Parts);
        foreach (string laser in new[] { "BouLaser", "BossLaser" })
        {
            foreach (string sprite in new[] { "LaserBase", "LaserBeam", "LaserTip" }) parts.Add(($"LaserFight/{laser}/{sprite}", new[] { Opacity }));
            parts.Add(($"LaserFight/{laser}/LaserParticles", new[] { PS }));
        }
        foreach ((string path, Type[] components) in parts)
        {
            GameObject at = boss;
            foreach (string name in path.Split('/'))
                at = at.transform.GetChildWithName(name)?.gameObject ?? Create(name, at, name.EndsWith("Child") || name == "AnimatedSprite" ? name : null);
            Add(at, components);
        }
        foreach (string orb in new[] { "LightOrb", "ShadowOrb" }) Set(Child(boss, orb).GetComponent<MaterialOpacityFade>(), "material", new Material());
        Wake(boss);
        return boss;
    }
}
