/*
 * Builds attack patterns, enemies and walls from bare GameObjects with the components a scene
 * would hold, sets their non-public fields through Set, wakes them, and steps time to check fades,
 * layers and movement. Pattern makes a manager with one pool holding one pattern, so
 * ActivatePatternFromPool(0, 0) in these tests picks that pattern. Elements are added to the
 * pattern through Scenery or through Monster with an element type. The layer is what the tests
 * read to see whether something harms or blocks: Enemies or Platforms while it is active, Default
 * otherwise.
 */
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
public class EnemyTests : SceneTest
{
    [Fact]
    public void PatternAdvancesThroughItsElements()
    {
        Boot();
        GameObject pattern = Pattern(out GameObject manager);
        MaterialOpacityFade first = Scenery("First", pattern, 0f);
        MaterialOpacityFade second = Scenery("Second", pattern, 1f);
        Wake(manager);

        // The first element appears after 0 s and the second after 1 s. At 0.8 s only the first is
        // past half, at 2.3 s the first is below half and the second above, and at 3.3 s both are
        // gone and the pattern is inactive.
        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Run(0.8f);
        Assert.True(first.CurrentValue > 0.5f && second.CurrentValue == 0f);
        Run(1.5f);
        Assert.True(first.CurrentValue < 0.5f && second.CurrentValue > 0.5f);
        Assert.True(AttackPatternManager.Instance.HasActivePattern());
        Run(1f);
        Assert.Equal(0f, second.CurrentValue);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void MonsterElementLivesFromItsFadeInUntilItDiesOrDisappears()
    {
        Boot();
        GameObject pattern = Pattern(out GameObject manager);
        // The walker has a disappearAfter of 10 s and the stayer one of 1 s. Both are alive 1.2 s
        // after activation, and the walker's layer moves from Default to Enemies.
        Slime walker = Monster<Slime>("Walker", pattern, typeof(SlimeAttack), 10f);
        Slime stayer = Monster<Slime>("Stayer", pattern, typeof(SlimeAttack), 1f);
        // The stayer is placed well above the spot the wall moves to later, yet it is expected
        // dead 1.2 s after that move.
        stayer.transform.position = new Vector3(0f, 5f, 0f);
        Wake(manager);
        GameObject wall = Wall(new Vector3(0f, -5f, 0f));
        Assert.False(walker.Alive || stayer.Alive);
        Assert.Equal((int)Layer.Default, walker.gameObject.layer);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Run(1.2f);
        Assert.True(walker.Alive && stayer.Alive);
        Assert.Equal((int)Layer.Enemies, walker.gameObject.layer);

        // A wall met by an element kills it rather than turning it, and its element fades out
        // without waiting for its disappearAfter.
        wall.transform.position = Vector3.zero;
        Run(1.2f);
        Assert.False(walker.Alive || stayer.Alive);
        Assert.Equal((int)Layer.Default, walker.gameObject.layer);
        Run(1f);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void ElementRunsItsActionsOneAfterAnother()
    {
        Boot();
        GameObject pattern = Pattern(out GameObject manager);
        MaterialOpacityFade fade = Scenery("Scenery", pattern, 0f);
        SceneryAttack element = fade.GetComponent<SceneryAttack>();
        // Fade in (1 s), fade out (0.5 s), wait 0.5 s, fade in (0.5 s), fade out (1 s).
        Set(element, "actions", new List<SceneryAttackAction> { Action("FadeOut", 0f), Action("FadeIn", 0.5f) });
        Wake(manager);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        // The checks fall at 0.75, 1.25, 1.75, 2.25 and 2.75 s. Fading in over 0 to 1 s, out over
        // 1 to 1.5 s, waiting until 2 s, in over 2 to 2.5 s and out over 2.5 to 3.5 s gives 0.75,
        // 0.5, 0, 0.5 and 0.75.
        Run(0.25f);
        foreach (float value in new[] { 0.75f, 0.5f, 0f, 0.5f, 0.75f })
        {
            Run(0.5f);
            Assert.InRange(fade.CurrentValue, value - 0.15f, value + 0.15f);
        }
        // At 3.75 s the last fade-out, ending at 3.5 s, is over, and the pattern has ended.
        Run(1f);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    private static SceneryAttackAction Action(string type, float doAfter)
    {
        SceneryAttackAction action = new SceneryAttackAction();
        // ActionType is a non-public nested enum, so it is found by reflection and parsed from its
        // name.
        Set(action, "type", Enum.Parse(typeof(SceneryAttackAction).GetNestedType("ActionType", BindingFlags.NonPublic), type));
        Set(action, "fadeTime", 0.5f);
        Set(action, "doAfter", doAfter);
        return action;
    }

    [Fact]
    public void BlockIsSolidOnlyOnceShownAndMovesOnThePlayersSide()
    {
        // The player is at x 5, right of the block, so invertIfPlayerOnRight mirrors the block:
        // local x 3 becomes -3, and the move to (4, 1) ends at (-4, 1).
        EnterLevel(() => CreatePlayer(0, new Vector2(5f, 0f)));
        GameObject pattern = Pattern(out GameObject manager);
        GameObject block = Create("Block", pattern, null, typeof(SpriteRenderer), typeof(SharedMaterialOpacityFade), typeof(PositionFade), typeof(BlockAttack));
        block.transform.localPosition = new Vector3(3f, 0f, 0f);
        block.transform.localScale = new Vector3(4f, 1f, 1f);
        GameObject particles = Create("Particles", block, "ParticlesChild", typeof(ParticleSystem));
        GameObject spikes = Create("Spikes", block, "Enemy Spike", typeof(ParticleSystem));
        BlockAttackAction move = new BlockAttackAction();
        Set(move, "moveTo", new Vector2(4f, 1f));
        Set(block.GetComponent<BlockAttack>(), "actions", new List<BlockAttackAction> { move });
        Set(block.GetComponent<BlockAttack>(), "invertIfPlayerOnRight", true);
        Set(block.GetComponent<BlockAttack>(), "disappearAfter", 1f);
        Wake(manager);
        // Its dust grows with the root of its area: 5 a second for each unit, 10 for 4 by 1.
        Assert.Equal(10f, particles.GetComponent<ParticleSystem>().emission.rateOverTime.constant);

        AttackPatternManager.Instance.ActivatePatternFromPool(0, 0);
        // At 0.5 s the block is mirrored but not yet solid. At 1.5 s it is a platform and its
        // spikes harm, at 2.5 s it has finished moving, at 3.5 s the spikes no longer harm while
        // the block is still solid, and at 4.5 s the block is gone and the pattern has ended.
        Run(0.5f);
        Assert.Equal(new Vector3(-3f, 0f, 0f), block.transform.localPosition);
        Assert.Equal((int)Layer.Default, block.layer);
        Run(1f);
        Assert.Equal((int)Layer.Platforms, block.layer);
        Assert.Equal((int)Layer.Enemies, spikes.layer);
        Run(1f);
        Assert.Equal(new Vector3(-4f, 1f, 0f), block.transform.localPosition);
        Run(1f);
        Assert.Equal((int)Layer.Default, spikes.layer);
        Run(1f);
        Assert.Equal((int)Layer.Default, block.layer);
        Assert.False(AttackPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void BlockPatternEndsAMomentAfterItIsDeactivated()
    {
        Boot();
        GameObject manager = Create("Blocks", null, null, typeof(BlockPatternManager));
        GameObject pattern = Create("Pattern", Create("Pool", manager, null, typeof(BlockPatternPool)), null, typeof(MaterialOpacityFade), typeof(BlockPattern));
        Set(pattern.GetComponent<MaterialOpacityFade>(), "material", new Material());
        Wake(manager);
        // The first deactivation has no active pattern and must not prevent the activation that
        // follows.
        BlockPatternManager.Instance.DeactivateCurrentPattern();

        BlockPatternManager.Instance.ActivatePatternFromPool(0, 0);
        Run(3f);
        Assert.Equal(1f, pattern.GetComponent<MaterialOpacityFade>().CurrentValue);
        Assert.True(BlockPatternManager.Instance.HasActivePattern());
        BlockPatternManager.Instance.DeactivateCurrentPattern();
        // The deactivated pattern still counts as active at 1.1 s but not at 1.3 s, so it ends
        // between the two.
        Run(1.1f);
        Assert.True(BlockPatternManager.Instance.HasActivePattern());
        Run(0.2f);
        Assert.False(BlockPatternManager.Instance.HasActivePattern());
    }

    [Fact]
    public void EnemyTurnsAtWallsDiesInLightAndComesBackWhereItStarted()
    {
        Boot();
        GameObject particles = Create("DeathParticles", null, "DeathParticles");
        Fly fly = Monster<Fly>("Fly", null);
        Set(fly, "deathParticlesPrefab", particles);
        // The fly starts at the origin with a wall at x 3. At 0.3 s it is between 1 and 1.5, and
        // at 0.8 s it is back between 0 and 1, so it has turned at the wall.
        Wall(new Vector3(3f, 0f, 0f));
        Wake(particles);
        Wake(fly.gameObject);

        Run(0.3f);
        Assert.InRange(fly.transform.position.x, 1f, 1.5f);
        Run(0.5f);
        Assert.InRange(fly.transform.position.x, 0f, 1f);
        Assert.True(fly.Alive);

        // The fly dies within 0.1 s of the light's collider, hides its sprite, and leaves a new
        // DeathParticles object at its own position, apart from the prefab object.
        GameObject light = Create("Light", null, "Enemy Laser", typeof(BoxCollider2D));
        light.transform.position = fly.transform.position;
        Wake(light);
        Run(0.1f);
        Assert.False(fly.Alive || fly.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(GameObject.FindGameObjectsWithTag("DeathParticles"), p => p != particles && p.transform.position == fly.transform.position);

        // Turning the object off and on brings the fly back to life, with its sprite shown, at its
        // start at the origin.
        fly.gameObject.SetActive(false);
        fly.gameObject.SetActive(true);
        Assert.True(fly.Alive && fly.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Vector3.zero, fly.transform.position);
    }

    [Fact]
    public void SlimeWaitsForItsTurnAnimationBeforeWalkingBack()
    {
        Boot();
        Slime slime = Monster<Slime>("Slime", null);
        Animator animator = slime.GetComponent<Animator>();
        // A self-transition keeps the animator in Turn until the test plays Default, so the slime
        // stands still for that half second. It then walks back about 1.5 units in 0.5 s.
        animator.AddTransition("Turn", "Turn");
        Wall(new Vector3(3f, 0f, 0f));
        Wake(slime.gameObject);

        Run(1f);
        float x = slime.transform.position.x;
        Assert.InRange(x, 1.9f, 2.1f);
        Assert.True(slime.GetComponent<SpriteRenderer>().flipX);
        Run(0.5f);
        Assert.Equal(x, slime.transform.position.x);
        animator.Play("Default");
        Run(0.5f);
        Assert.InRange(slime.transform.position.x, x - 1.7f, x - 1.3f);
    }

    [Fact]
    public void BoarChargesAtAPlayerItCanSee()
    {
        Boot();
        Boar boar = Monster<Boar>("Boar", null);
        boar.transform.position = new Vector3(0f, 0.5f, 0f);
        // Physics is off, so the boar stays at y 0.5 and only the velocity set by its state is
        // checked.
        boar.GetComponent<Rigidbody2D>().simulated = false;
        Animator animator = boar.GetComponent<Animator>();
        animator.entryState = "Idle";
        animator.AddBehaviour(new BoarStateIdle(), "Idle");
        animator.AddBehaviour(new BoarStateCharge(), "Charge");
        // Lets the animator go on from PreparingCharge into Charge, so IsCharging can become true.
        animator.AddTransition("PreparingCharge", "Charge");
        Wall(new Vector3(0f, -0.5f, 0f), Layer.Platforms, 20f);
        GameObject wall = Wall(new Vector3(2.5f, 0.5f, 0f), Layer.Platforms);
        // The player is a wall object on the Player1Collider layer tagged PlayerCollider. The wall
        // at x 2.5 stands between it and the boar until it is turned off.
        GameObject player = Wall(new Vector3(5f, 0.5f, 0f), Layer.Player1Collider);
        player.tag = "PlayerCollider";
        Wake(boar.gameObject);

        Run(0.3f);
        Assert.False(boar.IsCharging());
        wall.SetActive(false);
        Run(0.3f);
        Assert.True(boar.IsCharging());
        Assert.True(boar.GetComponent<Rigidbody2D>().velocity.x > 0f);
    }

    /// <summary>A block tagged as a platform, woken.</summary>
    private static GameObject Wall(Vector3 position, Layer layer = Layer.Default, float width = 1f)
    {
        GameObject wall = Create("Wall", null, "Platform", typeof(BoxCollider2D));
        wall.transform.position = position;
        wall.GetComponent<BoxCollider2D>().size = new Vector2(width, 1f);
        wall.layer = (int)layer;
        Wake(wall);
        return wall;
    }

    [Fact]
    public void JellyfishHarmsOnlyWhileAttackingAndItsFirstIdleIsShortened()
    {
        Boot();
        GameObject jellyfish = Create("Jellyfish", null, null, typeof(Animator), typeof(Jellyfish));
        // These values are expected to give a first idle of 1 s and later idles of 2 s. Each round
        // checks that Charge is still unset 0.2 s before the end and set 0.1 s after it.
        Set(jellyfish.GetComponent<Jellyfish>(), "idleDuration", 2f);
        Set(jellyfish.GetComponent<Jellyfish>(), "startOffset", 0.5f);
        Animator animator = jellyfish.GetComponent<Animator>();
        animator.entryState = "Idle";
        animator.AddBehaviour(new JellyfishStateIdle(), "Idle");
        animator.AddBehaviour(new JellyfishStateAtk(), "Atk");
        Wake(jellyfish);

        foreach (float idle in new[] { 1f, 2f })
        {
            Run(idle - 0.2f);
            Assert.False(animator.GetBool("Charge"));
            Assert.Equal((int)Layer.Default, jellyfish.layer);
            Run(0.3f);
            Assert.True(animator.GetBool("Charge"));
            // There are no attack transitions, so the test clears Charge itself and plays Atk,
            // where the layer turns to Enemies, then plays Idle for the next round.
            animator.ResetTrigger("Charge");
            animator.Play("Atk");
            Run(0.1f);
            Assert.Equal((int)Layer.Enemies, jellyfish.layer);
            animator.Play("Idle");
        }
    }

    /// <summary>A pattern of the first pool of a new pattern manager.</summary>
    private static GameObject Pattern(out GameObject manager)
    {
        manager = Create("Patterns", null, null, typeof(AttackPatternManager));
        return Create("Pattern", Create("Pool", manager, null, typeof(AttackPatternPool)), null, typeof(AttackPattern));
    }

    /// <summary>An enemy, made an attack element when an element type is given.</summary>
    private static E Monster<E>(string name, GameObject parent, Type element = null, float disappearAfter = 0f) where E : MonsterEnemy
    {
        GameObject monster = Create(name, parent, null, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D));
        // A trigger collider and a kinematic body keep the enemy from being pushed or pulled by
        // physics.
        monster.GetComponent<BoxCollider2D>().isTrigger = true;
        monster.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        monster.GetComponent<Animator>().entryState = "Default";
        monster.GetComponent<Animator>().AddBehaviour(new StandardStateBehaviour(), "Default");
        if (element != null)
        {
            Create("Particles", monster, "ParticlesChild", typeof(ParticleSystem));
            Add(monster, typeof(SpriteOpacityFade), element);
            // The element component is found among the monster's components by its type, so its
            // disappearAfter can be set.
            Set(Array.Find(monster.GetComponents<Component>(), element.IsInstanceOfType), "disappearAfter", disappearAfter);
        }
        // The enemy component is added last, after the fade and the element component.
        return Add(monster, typeof(E)).GetComponent<E>();
    }

    /// <summary>A scenery element of the pattern.</summary>
    internal static MaterialOpacityFade Scenery(string name, GameObject pattern, float appearAfter)
    {
        GameObject element = Create(name, pattern, null, typeof(MaterialOpacityFade), typeof(SceneryAttack));
        // Each scenery fade gets its own new Material for its opacity.
        Set(element.GetComponent<MaterialOpacityFade>(), "material", new Material());
        Set(element.GetComponent<SceneryAttack>(), "appearAfter", appearAfter);
        return element.GetComponent<MaterialOpacityFade>();
    }
}
