using System;
using System.Linq;
using Priravia.Behaviours;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>The second boss on the objects it looks up, driven as its level drives it.</summary>
public class Boss2Tests : SceneTest
{
    private const string Aura = "EnergyChargeAura SpriteOpacityFade SizeUniformFade";
    private const string Joint = "AngleVariation AngleFade VariationInterference";

    /// <summary>A leg under its root: two joints and the sting, with the switch, particles and
    /// charge auras its code looks up by tag and name.</summary>
    private static readonly string[] Leg =
    {
        "Aura#ParticlesChild:" + Aura, "Aura/P#ParticlesChild:ParticleSystem",
        "Joint#Enemy:" + Joint, "Joint/Aura#ParticlesChild:" + Aura, "Joint/Aura/P#ParticlesChild:ParticleSystem",
        "Joint/Sting#Enemy:" + Joint + " SpriteColorFade SpriteOpacityFade MoveTo",
        "Joint/Sting/Box#ColliderChild:Switch", "Joint/Sting/Box/Sprite#AnimatedSprite:SpriteColorFade SpriteOpacityFade",
        "Joint/Sting/Box/Light#LightChild:SpriteOpacityFade OpacityVariation",
        "Joint/Sting/Parts#ParticlesChild", "Joint/Sting/Parts/StingParticles:ParticleSystem",
        "Joint/Sting/Parts/SlideParticles:ParticleSystem", "Joint/Sting/Parts/ChargeParticles:" + Aura,
        "Joint/Sting/Parts/ChargeParticles/P#ParticlesChild:ParticleSystem", "Joint/Sting/Parts/Death#DeathParticles:ParticleSystem",
    };

    [Fact]
    public void Boss2PassesToTheNextStageWhenALegIsDestroyedAndAnswersWithAnAngryHeadAttack()
    {
        Boot();
        GameObject boss = Create("Boss2", null, null, typeof(Boss2Manager));
        Build(boss, "Head:Boss2Head VerticalVariation PositionFade VariationInterference MaterialColorFade", "Legs");
        Set(Child(boss, "Head").GetComponent<Priravia.Behaviours.Fading.MaterialColorFade>(), "material", new Material());
        for (int i = 0; i < 4; i++) Build(Create("Leg" + i, Child(boss, "Legs"), null, Types("Boss2Leg " + Joint)), Leg);
        GameObject cave = Marker("CaveMechanisms");
        Build(cave, "CaveFader", "Gates", "Gears", "ParticleRings", "Torches", "Switch", "Switch/Light#LightChild:SpriteOpacityFade OpacityVariation");
        GameObject trap = Create("Trap", null, null, typeof(TranslatingObject));
        Set(trap.GetComponent<Triggerable>(), "tagsList", "Trap");
        Wake(boss, cave, Marker("HeadAttackArea"), trap, Create("TrapManager", null, null, typeof(Boss2TrapManager)));
        Boss2Manager manager = boss.GetComponent<Boss2Manager>();
        int completed = 0;
        manager.StageComplete += () => completed++;

        manager.OnLevelStarted();
        Run(0.1f); // The first attack is the head's.
        Boss2Leg leg = boss.GetComponentsInChildren<Boss2Leg>()[1];
        GameObject sting = leg.StingColorFade.gameObject;
        // The switch the stuck leg shows triggers it.
        leg.OnTriggered();
        Assert.Equal(1, manager.Stage);
        Assert.True(Posted("Sfx/Boss2/LegDestroyed"));
        Assert.Equal(0, completed);
        // Angry, the boss answers with its head once the first attack is over; that ends the stage.
        Run(5f, () => completed > 0);
        Assert.True(Posted("Sfx/Boss2/HeadAttack"));
        Assert.Equal(1, completed);
        Assert.Equal(1, manager.Stage);
        // The sting, detached from its leg as it falls, is no longer under the objects built.
        UnityEngine.Object.Destroy(sting);
    }

    private static GameObject Marker(string key)
    {
        GameObject marker = Create(key, null, null, typeof(AreaMarker));
        Set(marker.GetComponent<AreaMarker>(), "key", key);
        return marker;
    }

    /// <summary>Children from lines "path/to/Name#Tag:Component Component".</summary>
    private static void Build(GameObject root, params string[] lines)
    {
        foreach (string line in lines)
        {
            string[] parts = line.Split(':'), name = parts[0].Split('#'), path = name[0].Split('/');
            Transform parent = root.transform;
            foreach (string step in path.Take(path.Length - 1)) parent = parent.GetChildWithName(step);
            Create(path.Last(), parent.gameObject, name.ElementAtOrDefault(1), Types(parts.ElementAtOrDefault(1)));
        }
    }

    private static Type[] Types(string names) => (names ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
        .Select(n => new[] { typeof(Boss2Manager), typeof(ParticleSystem) }.SelectMany(t => t.Assembly.GetTypes())
            .First(t => t.Name == n && typeof(Component).IsAssignableFrom(t))).ToArray();
}
