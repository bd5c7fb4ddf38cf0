using System;
using System.Collections.Generic;
using System.Linq;
using Priravia.Behaviours;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Serializable;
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
    public void LegStuckInTheTrapIsDestroyedFromItsSwitchAndTheAngryBossAnswersWithItsHead()
    {
        Player kora = null;
        Boss2Manager manager = null;
        Boss2Leg leg = null;
        EnterLevel(() =>
        {
            kora = CreatePlayer(0, new Vector2(5f, 0f));
            GameObject boss = Create("Boss2", null, null, typeof(Boss2Manager), typeof(Triggerable));
            Build(boss, "Head:Boss2Head VerticalVariation PositionFade VariationInterference MaterialColorFade", "Legs");
            Set(Child(boss, "Head").GetComponent<MaterialColorFade>(), "material", new Material());
            Set(boss.GetComponent<Triggerable>(), "tagsList", "Underground");
            for (int i = 0; i < 4; i++) Build(Create("Leg" + i, Child(boss, "Legs"), null, Types("Boss2Leg Triggerable " + Joint)), Leg);
            manager = boss.GetComponent<Boss2Manager>();
            leg = Child(boss, "Legs", "Leg0").GetComponent<Boss2Leg>();
            // The first leg's super attack, and the switch on its sting that destroys it.
            Boss2AttackPosition super = new Boss2AttackPosition();
            Set(super, "type", Boss2AttackType.Super);
            Set(leg, "attackPositions", new List<Boss2AttackPosition> { super });
            Set(leg.GetComponent<Triggerable>(), "tagsList", "Leg0");
            GameObject box = Add(Child(leg.gameObject, "Joint", "Sting", "Box"), typeof(BoxCollider2D));
            box.GetComponent<BoxCollider2D>().isTrigger = true;
            Set(box.GetComponent<Switch>(), "tagsExpression", "Leg0");
            // The cave, opened by Bou: the player has gone under it.
            GameObject cave = Marker("CaveMechanisms");
            Build(cave, "CaveFader:MaterialOpacityFade", "Gates", "Gates/Gate:TranslatingObject", "Gears", "ParticleRings", "Torches", "Switch", "Switch/Light#LightChild:SpriteOpacityFade OpacityVariation");
            Set(Child(cave, "CaveFader").GetComponent<MaterialOpacityFade>(), "material", new Material { color = new Color(1f, 1f, 1f, 0f) });
            GameObject trap = Create("Trap", null, null, typeof(TranslatingObject));
            Set(trap.GetComponent<Triggerable>(), "tagsList", "Trap");
            Set(trap.GetComponent<TranslatingObject>(), "moveY", -10f);
            GameObject trapManager = Create("TrapManager", null, null, typeof(Boss2TrapManager), typeof(Triggerable));
            Set(trapManager.GetComponent<Triggerable>(), "tagsList", "TrapLever");
            Marker("HeadAttackArea");
        });
        int completed = 0;
        manager.StageComplete += () => completed++;
        Switch legSwitch = Child(leg.gameObject, "Joint", "Sting", "Box").GetComponent<Switch>();
        GameObject sting = leg.StingColorFade.gameObject;

        // The player under the cave draws the first leg's super attack; the trap it pulled out holds
        // the strike, and the leg is stuck in it with its switch shown.
        Assert.False(legSwitch.TriggerEnabled);
        manager.OnLevelStarted();
        Triggerable.TriggerObjectsWithTags("Underground");
        Triggerable.TriggerObjectsWithTags("TrapLever");
        Run(6f, () => Posted("Sfx/Boss2/LegStuck"));
        Assert.True(Posted("Sfx/Boss2/LegStuck"));
        Assert.True(legSwitch.TriggerEnabled);
        Assert.False(leg.Destroyed);

        // On the switch, the leg is destroyed and the boss passes to the next stage.
        kora.transform.position = Vector3.zero;
        Run(0.1f);
        Assert.True(leg.Destroyed);
        Assert.False(legSwitch.TriggerEnabled);
        Assert.Equal(1, manager.Stage);
        Assert.True(Posted("Sfx/Boss2/LegDestroyed"));
        Assert.False(Posted("Sfx/Boss2/HeadAttackCharge"));
        // Angry, the boss answers with its head once the leg's attack is over; that ends the stage.
        Run(5f, () => completed > 0);
        Assert.True(Posted("Sfx/Boss2/HeadAttackCharge"));
        Assert.Equal(1, completed);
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
