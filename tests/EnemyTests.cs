using System;
using System.Collections.Generic;
using System.Reflection;
using Priravia.Behaviours.AttackPatterns;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;
using Xunit;

/// <summary>Enemies and attack patterns, on objects built the way a scene holds them.</summary>
public class EnemyTests
{
    [Fact]
    public void PatternAdvancesThroughItsElements()
    {
        Rig.Boot();
        GameObject pattern = Pattern(out GameObject manager);
        MaterialOpacityFade first = Scenery("First", pattern, 0f);
        MaterialOpacityFade second = Scenery("Second", pattern, 1f);
        Rig.Wake(manager);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Rig.Run(0.8f);
        Assert.True(first.CurrentValue > 0.5f && second.CurrentValue == 0f);
        Rig.Run(1.5f);
        Assert.True(first.CurrentValue < 0.5f && second.CurrentValue > 0.5f);
        Assert.True(AttackPatternManager.Instance.HasActivePattern());
        Rig.Run(1f);
        Assert.Equal(0f, second.CurrentValue);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void MonsterElementLivesFromItsFadeInUntilItDiesOrDisappears()
    {
        Rig.Boot();
        GameObject pattern = Pattern(out GameObject manager);
        Slime walker = Monster<Slime>("Walker", pattern, typeof(SlimeAttack), 10f);
        Slime stayer = Monster<Slime>("Stayer", pattern, typeof(SlimeAttack), 1f);
        stayer.transform.position = new Vector3(0f, 5f, 0f);
        GameObject wall = Rig.Obj("Wall", null, "Platform", typeof(BoxCollider2D));
        wall.transform.position = new Vector3(0f, -5f, 0f);
        Rig.Wake(manager);
        Rig.Wake(wall);
        Assert.False(walker.Alive || stayer.Alive);
        Assert.Equal((int)Layer.Default, walker.gameObject.layer);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Rig.Run(1.2f);
        Assert.True(walker.Alive && stayer.Alive);
        Assert.Equal((int)Layer.Enemies, walker.gameObject.layer);

        // A wall met by an element kills it rather than turning it, and its element fades out
        // without waiting for its disappearAfter.
        wall.transform.position = Vector3.zero;
        Rig.Run(1.2f);
        Assert.False(walker.Alive || stayer.Alive);
        Assert.Equal((int)Layer.Default, walker.gameObject.layer);
        Rig.Run(1f);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void ElementRunsItsActionsOneAfterAnother()
    {
        Rig.Boot();
        GameObject pattern = Pattern(out GameObject manager);
        MaterialOpacityFade fade = Scenery("Scenery", pattern, 0f);
        SceneryAttack element = fade.GetComponent<SceneryAttack>();
        // Fade in (1 s), fade out (0.5 s), wait 0.5 s, fade in (0.5 s), fade out (1 s).
        Rig.Set(element, "actions", new List<SceneryAttackAction> { Action("FadeOut", 0f), Action("FadeIn", 0.5f) });
        Rig.Wake(manager);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Rig.Run(0.25f);
        foreach (float value in new[] { 0.75f, 0.5f, 0f, 0.5f, 0.75f })
        {
            Rig.Run(0.5f);
            Assert.InRange(fade.CurrentValue, value - 0.15f, value + 0.15f);
        }
        Rig.Run(1f);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    private static SceneryAttackAction Action(string type, float doAfter)
    {
        SceneryAttackAction action = new SceneryAttackAction();
        Rig.Set(action, "type", Enum.Parse(typeof(SceneryAttackAction).GetNestedType("ActionType", BindingFlags.NonPublic), type));
        Rig.Set(action, "fadeTime", 0.5f);
        Rig.Set(action, "doAfter", doAfter);
        return action;
    }

    [Fact]
    public void BlockIsSolidOnlyOnceShownAndMovesOnThePlayersSide()
    {
        InLevel.Enter(() => InLevel.Player(0, new Vector2(5f, 0f)));
        Rig.Capture();
        GameObject pattern = Pattern(out GameObject manager);
        GameObject block = Rig.Obj("Block", pattern, null, typeof(SpriteRenderer), typeof(SharedMaterialOpacityFade), typeof(PositionFade), typeof(BlockAttack));
        block.transform.localPosition = new Vector3(3f, 0f, 0f);
        Rig.Obj("Particles", block, "ParticlesChild", typeof(ParticleSystem));
        GameObject spikes = Rig.Obj("Spikes", block, "Enemy Spike", typeof(ParticleSystem));
        BlockAttackAction move = new BlockAttackAction();
        Rig.Set(move, "moveTo", new Vector2(4f, 1f));
        Rig.Set(block.GetComponent<BlockAttack>(), "actions", new List<BlockAttackAction> { move });
        Rig.Set(block.GetComponent<BlockAttack>(), "invertIfPlayerOnRight", true);
        Rig.Set(block.GetComponent<BlockAttack>(), "disappearAfter", 1f);
        Rig.Wake(manager);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Rig.Run(0.5f);
        Assert.Equal(new Vector3(-3f, 0f, 0f), block.transform.localPosition);
        Assert.Equal((int)Layer.Default, block.layer);
        Rig.Run(1f);
        Assert.Equal((int)Layer.Platforms, block.layer);
        Assert.Equal((int)Layer.Enemies, spikes.layer);
        Rig.Run(1f);
        Assert.Equal(new Vector3(-4f, 1f, 0f), block.transform.localPosition);
        Rig.Run(1f);
        Assert.Equal((int)Layer.Default, spikes.layer);
        Rig.Run(1f);
        Assert.Equal((int)Layer.Default, block.layer);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void BlockPatternEndsAMomentAfterItIsDeactivated()
    {
        Rig.Boot();
        GameObject manager = Rig.Obj("Blocks", null, null, typeof(BlockPatternManager));
        GameObject pattern = Rig.Obj("Pattern", Rig.Obj("Pool", manager, null, typeof(BlockPatternPool)), null, typeof(MaterialOpacityFade), typeof(BlockPattern));
        Rig.Set(pattern.GetComponent<MaterialOpacityFade>(), "material", new Material());
        Rig.Wake(manager);
        BlockPatternManager.Instance.DeactivateCurrentPattern();

        BlockPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Rig.Run(3f);
        Assert.Equal(1f, pattern.GetComponent<MaterialOpacityFade>().CurrentValue);
        Assert.True(BlockPatternManager.Instance.HasActivePattern());
        BlockPatternManager.Instance.DeactivateCurrentPattern();
        Rig.Run(1.1f);
        Assert.True(BlockPatternManager.Instance.HasActivePattern());
        Rig.Run(0.2f);
        Assert.False(BlockPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void EnemyTurnsAtWallsDiesInLightAndComesBackWhereItStarted()
    {
        Rig.Boot();
        GameObject particles = Rig.Obj("DeathParticles", null, "DeathParticles");
        Fly fly = Monster<Fly>("Fly", null);
        Rig.Set(fly, "deathParticlesPrefab", particles);
        GameObject wall = Rig.Obj("Wall", null, "Platform", typeof(BoxCollider2D));
        wall.transform.position = new Vector3(3f, 0f, 0f);
        Rig.Wake(wall);
        Rig.Wake(particles);
        Rig.Wake(fly.gameObject);

        Rig.Run(0.3f);
        Assert.InRange(fly.transform.position.x, 1f, 1.5f);
        Rig.Run(0.5f);
        Assert.InRange(fly.transform.position.x, 0f, 1f);
        Assert.True(fly.Alive);

        GameObject light = Rig.Obj("Light", null, "Enemy Laser", typeof(BoxCollider2D));
        light.transform.position = fly.transform.position;
        Rig.Wake(light);
        Rig.Run(0.1f);
        Assert.False(fly.Alive || fly.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(GameObject.FindGameObjectsWithTag("DeathParticles"), p => p != particles && p.transform.position == fly.transform.position);

        fly.gameObject.SetActive(false);
        fly.gameObject.SetActive(true);
        Assert.True(fly.Alive && fly.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Vector3.zero, fly.transform.position);
    }

    [Fact]
    public void SlimeWaitsForItsTurnAnimationBeforeWalkingBack()
    {
        Rig.Boot();
        Slime slime = Monster<Slime>("Slime", null);
        Animator animator = slime.GetComponent<Animator>();
        animator.AddTransition("Turn", "Turn");
        GameObject wall = Rig.Obj("Wall", null, "Platform", typeof(BoxCollider2D));
        wall.transform.position = new Vector3(3f, 0f, 0f);
        Rig.Wake(wall);
        Rig.Wake(slime.gameObject);

        Rig.Run(1f);
        float x = slime.transform.position.x;
        Assert.InRange(x, 1.9f, 2.1f);
        Assert.True(slime.GetComponent<SpriteRenderer>().flipX);
        Rig.Run(0.5f);
        Assert.Equal(x, slime.transform.position.x);
        animator.Play("Default");
        Rig.Run(0.5f);
        Assert.InRange(slime.transform.position.x, x - 1.7f, x - 1.3f);
    }

    [Fact]
    public void BoarChargesAtAPlayerItCanSee()
    {
        Rig.Boot();
        Boar boar = Monster<Boar>("Boar", null);
        boar.transform.position = new Vector3(0f, 0.5f, 0f);
        boar.GetComponent<Rigidbody2D>().simulated = false;
        Animator animator = boar.GetComponent<Animator>();
        animator.entryState = "Idle";
        animator.AddBehaviour(new BoarStateIdle(), "Idle");
        animator.AddBehaviour(new BoarStateCharge(), "Charge");
        animator.AddTransition("PreparingCharge", "Charge");
        Wall("Floor", new Vector3(0f, -0.5f, 0f), new Vector2(20f, 1f), Layer.Platforms);
        GameObject wall = Wall("Wall", new Vector3(2.5f, 0.5f, 0f), Vector2.one, Layer.Platforms);
        GameObject player = Wall("Player", new Vector3(5f, 0.5f, 0f), Vector2.one, Layer.Player1Collider);
        player.tag = "PlayerCollider";
        Rig.Wake(boar.gameObject);

        Rig.Run(0.3f);
        Assert.False(boar.IsCharging());
        wall.SetActive(false);
        Rig.Run(0.3f);
        Assert.True(boar.IsCharging());
        Assert.True(boar.GetComponent<Rigidbody2D>().velocity.x > 0f);
    }

    private static GameObject Wall(string name, Vector3 position, Vector2 size, Layer layer)
    {
        GameObject wall = Rig.Obj(name, null, "Platform", typeof(BoxCollider2D));
        wall.transform.position = position;
        wall.GetComponent<BoxCollider2D>().size = size;
        wall.layer = (int)layer;
        Rig.Wake(wall);
        return wall;
    }

    [Fact]
    public void JellyfishHarmsOnlyWhileAttackingAndItsFirstIdleIsShortened()
    {
        Rig.Boot();
        GameObject jellyfish = Rig.Obj("Jellyfish", null, null, typeof(Animator), typeof(Jellyfish));
        Rig.Set(jellyfish.GetComponent<Jellyfish>(), "idleDuration", 2f);
        Rig.Set(jellyfish.GetComponent<Jellyfish>(), "startOffset", 0.5f);
        Animator animator = jellyfish.GetComponent<Animator>();
        animator.entryState = "Idle";
        animator.AddBehaviour(new JellyfishStateIdle(), "Idle");
        animator.AddBehaviour(new JellyfishStateAtk(), "Atk");
        Rig.Wake(jellyfish);

        foreach (float idle in new[] { 1f, 2f })
        {
            Rig.Run(idle - 0.2f);
            Assert.False(animator.GetBool("Charge"));
            Assert.Equal((int)Layer.Default, jellyfish.layer);
            Rig.Run(0.3f);
            Assert.True(animator.GetBool("Charge"));
            animator.ResetTrigger("Charge");
            animator.Play("Atk");
            Rig.Run(0.1f);
            Assert.Equal((int)Layer.Enemies, jellyfish.layer);
            animator.Play("Idle");
        }
    }

    /// <summary>A pattern of the first pool of a new pattern manager.</summary>
    private static GameObject Pattern(out GameObject manager)
    {
        manager = Rig.Obj("Patterns", null, null, typeof(AttackPatternManager));
        return Rig.Obj("Pattern", Rig.Obj("Pool", manager, null, typeof(AttackPatternPool)), null, typeof(AttackPattern));
    }

    /// <summary>An enemy, made an attack element when an element type is given.</summary>
    private static E Monster<E>(string name, GameObject parent, Type element = null, float disappearAfter = 0f) where E : MonsterEnemy
    {
        GameObject monster = Rig.Obj(name, parent, null, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
        monster.GetComponent<BoxCollider2D>().isTrigger = true;
        monster.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        monster.GetComponent<Animator>().entryState = "Default";
        monster.GetComponent<Animator>().AddBehaviour(new StandardStateBehaviour(), "Default");
        if (element != null)
        {
            Rig.Obj("Particles", monster, "ParticlesChild", typeof(ParticleSystem));
            Rig.Add(monster, typeof(SpriteOpacityFade), element);
            Rig.Set(Array.Find(monster.GetComponents<Component>(), element.IsInstanceOfType), "disappearAfter", disappearAfter);
        }
        return Rig.Add(monster, typeof(E)).GetComponent<E>();
    }

    private static MaterialOpacityFade Scenery(string name, GameObject pattern, float appearAfter)
    {
        GameObject element = Rig.Obj(name, pattern, null, typeof(MaterialOpacityFade), typeof(SceneryAttack));
        Rig.Set(element.GetComponent<MaterialOpacityFade>(), "material", new Material());
        Rig.Set(element.GetComponent<SceneryAttack>(), "appearAfter", appearAfter);
        return element.GetComponent<MaterialOpacityFade>();
    }
}

/// <summary>Builds objects as a scene holds them: inactive while their components and fields are
/// set, then woken together; and runs frames.</summary>
internal static class Rig
{
    private static readonly MethodInfo AddComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

    public static readonly System.IO.StringWriter Log = new System.IO.StringWriter();

    /// <summary>Boots as the host does, then keeps what the game prints.</summary>
    public static void Boot()
    {
        Assert.DoesNotContain("Exception:", GameBoot.Boot());
        Capture();
    }

    public static void Capture()
    {
        Log.GetStringBuilder().Clear();
        Console.SetOut(Log);
    }

    public static GameObject Obj(string name, GameObject parent, string tag, params Type[] components)
    {
        GameObject gameObject = new GameObject(name);
        if (parent == null) gameObject.SetActive(false);
        else gameObject.transform.SetParent(parent.transform, false);
        if (tag != null) gameObject.tag = tag;
        return Add(gameObject, components);
    }

    public static GameObject Add(GameObject gameObject, params Type[] components)
    {
        foreach (Type type in components) AddComponent.MakeGenericMethod(type).Invoke(gameObject, null);
        return gameObject;
    }

    public static void Wake(GameObject root)
    {
        int start = Log.GetStringBuilder().Length;
        root.SetActive(true);
        Run(0.02f);
        Check(start);
    }

    /// <summary>Sets a field as the scene's data would.</summary>
    public static void Set(object target, string field, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info == null) continue;
            info.SetValue(target, value);
            return;
        }
        throw new ArgumentException(field);
    }

    /// <summary>Runs frames; an exception the loop logged and swallowed fails the test.</summary>
    public static void Run(float seconds, Func<bool> stop = null)
    {
        int start = Log.GetStringBuilder().Length;
        EngineLoop.Run(seconds, 0.02f, stop);
        Check(start);
    }

    private static void Check(int start)
    {
        string logged = Log.ToString().Substring(start);
        Assert.False(logged.Contains("Exception:"), logged);
    }
}
