using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fabric;
using Priravia.Behaviours;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Audio;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>Switches, gravity switches, water, moving and hidden blocks, portals and teleporters,
/// on objects built as a level's scene holds them, run by the frame loop after a boot.</summary>
public class LevelObjectTests : IDisposable
{
    private readonly System.IO.StringWriter log = InLevel.Log();

    public void Dispose() => InLevel.Leave(log);

    private static void Boot()
    {
        GameBoot.Boot();
        GravitySwitch.InvertGravity = false;
    }

    [Fact]
    public void SwitchDrivesOnlyItsTriggerablesAndReleasesAfterItsDelay()
    {
        Boot();
        Switch pad = Build.Trigger<Switch>("Switch", Vector2.zero, "Door13");
        TranslatingObject door = Block("Door", "Door13 Red", 4f);
        TranslatingObject other = Block("Other", "Red", 4f);
        GameObject kora = Build.Collider("Kora", new Vector2(10f, 0f));
        Build.Wake(pad.gameObject, door.gameObject, other.gameObject, kora);

        kora.transform.position = Vector3.zero;
        Build.Run(1f);
        Assert.True(pad.Triggered);
        Assert.Equal(door.EndPosition, (Vector2)door.transform.position);
        Assert.Equal(Vector2.zero, (Vector2)other.transform.position);

        // Still pressed before the delay; released after it, and a new press drives the door back.
        Build.Run(1.4f);
        Assert.True(pad.Triggered);
        kora.transform.position = new Vector3(10f, 0f, 0f);
        Build.Run(0.3f);
        Assert.False(pad.Triggered);
        kora.transform.position = Vector3.zero;
        Build.Run(1f);
        Assert.Equal(door.StartPosition, (Vector2)door.transform.position);
    }

    [Fact]
    public void SingleUseSwitchNeverReleases()
    {
        Boot();
        Switch pad = Build.Trigger<Switch>("Switch", Vector2.zero, "Door13b");
        Build.Set(pad, "isSingleUse", true);
        TranslatingObject door = Block("Door", "Door13b", 4f);
        GameObject kora = Build.Collider("Kora", Vector2.zero);
        Build.Wake(pad.gameObject, door.gameObject, kora);
        Build.Run(0.1f);
        kora.transform.position = new Vector3(10f, 0f, 0f);
        Build.Run(3f);
        kora.transform.position = Vector3.zero;
        Build.Run(1f);
        Assert.True(pad.Triggered);
        Assert.Equal(1, pad.TriggerCount);
        Assert.Equal(door.EndPosition, (Vector2)door.transform.position);
    }

    [Theory]
    [InlineData("T13  !Blue|Green", "T13 !Blue|Green", "Red")]
    [InlineData("T13 Red | !Green", "T13 Red|Green", "Red Green Blue")]
    [InlineData("T13 ! !Blue !", "T13 !Blue", "Red Green")]
    [InlineData("", "", "")]
    public void SwitchTagsExpressionIsTidiedThenPicksTheObjectsWithAllItsTags(string expression, string tidied, string picked)
    {
        Boot();
        Switch pad = Build.Trigger<Switch>("Switch", Vector2.zero, expression);
        GameObject[] blocks = { Block("Red", "T13 Red", 1f).gameObject, Block("Green", "Green T13", 1f).gameObject, Block("Blue", "T13 Blue Red", 1f).gameObject };
        Build.Wake(blocks.Prepend(pad.gameObject).ToArray());

        Assert.Equal(tidied, pad.Tags);
        Assert.Equal(picked, string.Join(" ", Triggerable.GetObjectsWithTags(pad.Tags).Select(t => t.name)));
    }

    [Fact]
    public void MovingBlocksGoToTheirEndAndBackSharingOneLoopSound()
    {
        Boot();
        TranslatingObject a = Block("A", "Gate13", 3f);
        TranslatingObject b = Block("B", "Gate13", 6f);
        Build.Wake(a.gameObject, b.gameObject);

        Triggerable.TriggerObjectsWithTags("Gate13");
        Build.Run(0.1f);
        Assert.True(a.Moving && b.Moving);
        Build.Run(2f);
        Assert.Equal(new Vector2(3f, 0f), (Vector2)a.transform.position);
        Assert.Equal(new Vector2(6f, 0f), (Vector2)b.transform.position);
        // Two blocks with the same sounds: one loop, stopped once, and one end sound.
        Assert.Equal(1, Count("Sfx/Mechanisms/PivotLong", EventAction.PlaySound));
        Assert.Equal(1, Count("Sfx/Mechanisms/PivotLong", EventAction.StopSound));
        Assert.Equal(1, Count("Sfx/Mechanisms/PivotEnd", EventAction.PlaySound));

        // Instantly: straight back to the start, with no sound.
        Triggerable.TriggerObjectsWithTagsInstantly("Gate13");
        Assert.Equal(Vector2.zero, (Vector2)b.transform.position);
        Assert.False(b.Moved || b.Moving);
        Assert.Equal(1, Count("Sfx/Mechanisms/PivotLong", EventAction.PlaySound));
    }

    [Fact]
    public void WaterRisesByItsLevelChangeWithItsBottomKeptAndFallsBack()
    {
        Boot();
        Water water = Pool(4f, 2f);
        Build.Wake(water.gameObject);

        Triggerable.TriggerObjectsWithTags("Water13");
        Build.Run(2f);
        Assert.False(water.LevelChanging);
        Assert.Equal(1f, water.transform.position.y, 3);
        Assert.Equal(6f, water.transform.localScale.y, 3);
        Assert.Equal(4f, water.WaterLevel(), 3);
        Assert.True(Build.Posted("Sfx/Water/Up") && Build.Posted("Sfx/Water/Up", EventAction.StopSound));

        Triggerable.TriggerObjectsWithTags("Water13");
        Build.Run(2f);
        Assert.Equal(0f, water.transform.position.y, 3);
        Assert.Equal(4f, water.transform.localScale.y, 3);
    }

    [Fact]
    public void WaterLoweredBelowOneUnitHighIsHeldAtOneAndStartsAtItsTop()
    {
        Boot();
        Water water = Pool(4f, -5f);
        Build.Wake(water.gameObject);

        Triggerable.TriggerObjectsWithTags("Water13");
        Build.Run(3f);
        Assert.Equal(-1.5f, water.transform.position.y, 3);
        Assert.Equal(1f, water.transform.localScale.y, 3);
    }

    [Fact]
    public void RunicRockRevealsHiddenBlocksUntilNineSecondsAfterThePlayerLeaves()
    {
        Boot();
        GameObject rock = Build.Obj("Rock", null, null, typeof(BoxCollider2D), typeof(Animator), typeof(RunicRock));
        rock.GetComponent<BoxCollider2D>().isTrigger = true;
        SpriteOpacityFade rockLight = Build.Obj("Light", rock, "LightChild", typeof(SpriteOpacityFade)).GetComponent<SpriteOpacityFade>();
        GameObject block = Build.Obj("Block", null, null, typeof(HiddenBlock));
        block.transform.localScale = new Vector3(10f, 4f, 1f);
        SpriteRenderer blockLight = Build.Obj("Light", block, "LightChild", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        GameObject kora = Build.Collider("Kora", new Vector2(10f, 0f));
        Build.Wake(rock, block, kora);
        MaterialOpacityFade blocks = HiddenBlocksFader.Instance.GetComponent<MaterialOpacityFade>();
        HiddenBlocksFader.Instance.ResetToMin();
        Assert.Equal(1.3f, blockLight.size.x, 3);
        Assert.Equal(0.7f, blockLight.size.y, 3);

        kora.transform.position = Vector3.zero;
        Build.Run(1.5f);
        Assert.Equal(1f, blocks.CurrentValue);
        Assert.Equal(1f, EventManager.Instance.GetGlobalParameter(MixParameters.HIDDEN_BLOCKS));
        Assert.Equal(0f, rockLight.CurrentValue);

        // Revealed while the player stays, and for nine seconds after it leaves.
        Build.Run(10f);
        kora.transform.position = new Vector3(10f, 0f, 0f);
        Build.Run(8.5f);
        Assert.Equal(1f, blocks.CurrentValue);
        Build.Run(2f);
        Assert.Equal(0f, blocks.CurrentValue);
        Assert.Equal(0f, EventManager.Instance.GetGlobalParameter(MixParameters.HIDDEN_BLOCKS));
        Assert.Equal(1f, rockLight.CurrentValue);
    }

    [Fact]
    public void GravitySwitchInvertsGravityForEveryoneOnceItsDelayHasRun()
    {
        Boot();
        GravitySwitch gravity = Build.Trigger<GravitySwitch>("Gravity", Vector2.zero);
        GameObject sprite = Build.Obj("Sprite", gravity.gameObject, "AnimatedSprite", typeof(SpriteColorFade));
        Build.Obj("Light", sprite, "LightChild", typeof(SpriteColorFade));
        Build.Obj("RealLight", gravity.gameObject, "RealLightChild", typeof(LightColorFade));
        GameObject kora = Build.Collider("Kora", new Vector2(10f, 0f));
        Build.Wake(gravity.gameObject, kora);
        int changes = 0;
        GravitySwitch.GravityChanged += () => changes++;

        kora.transform.position = Vector3.zero;
        Build.Run(0.1f);
        Assert.True(GravitySwitch.InvertGravity);
        Assert.Equal(-1f, GravitySwitch.GravityDirection);
        Assert.Equal(180f, GravitySwitch.GravityAngle);
        Assert.Equal(1f, EventManager.Instance.GetGlobalParameter(MixParameters.GRAVITY));
        Assert.True(Build.Posted("Sfx/Gravity/On"));

        // A new touch inside the delay does nothing; after it, gravity is back.
        kora.transform.position = new Vector3(10f, 0f, 0f);
        Build.Run(0.1f);
        kora.transform.position = Vector3.zero;
        Build.Run(0.1f);
        Assert.True(GravitySwitch.InvertGravity);
        kora.transform.position = new Vector3(10f, 0f, 0f);
        Build.Run(2.5f);
        kora.transform.position = Vector3.zero;
        Build.Run(0.1f);
        Assert.False(GravitySwitch.InvertGravity);
        Assert.Equal(1f, GravitySwitch.GravityDirection);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void TeleporterSendsThePlayerToItsPairAtTheSameHeightWithoutBouncingBack()
    {
        Player kora = null;
        TeleporterGreen a = null, b = null;
        InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            a = Teleporter(new Vector2(3f, 0f));
            b = Teleporter(new Vector2(20f, 10f));
            Build.Set(a, "destination", b);
            Build.Set(b, "destination", a);
        });
        Input.PressKey(KeyCode.Space);
        Vector2 before = Vector2.zero;
        Build.Run(0.5f, () => { if (kora.transform.position.x > 10f) return true; before = kora.transform.position; return false; });
        Vector2 arrival = kora.transform.position;
        Assert.Equal(20f, arrival.x, 3);
        Assert.InRange(arrival.y - 10f, before.y - 0.5f, before.y);
        Assert.True(Priravia.Engine.Platforms.Achievement.TheCakeIsALie.Unlocked);

        // It runs on through its arrival: it is not sent back.
        Build.Run(0.3f);
        Assert.True(kora.transform.position.x > 22f);
        Assert.Equal(1, Count("Sfx/Teleporter/Activation", EventAction.PlaySound));
    }

    [Fact]
    public void PortalDrawsThePlayerInAndCompletesTheLevel()
    {
        Player kora = null;
        Portal portal = null;
        Level level = InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            portal = InLevel.Portal(new Vector2(5f, -5f));
        });
        Assert.False(portal.Open);
        Input.PressKey(KeyCode.Space);
        Build.Run(0.1f);
        Assert.True(portal.Open);
        Assert.Equal((int)Layer.PlayerTriggers, portal.gameObject.layer);

        Build.Run(0.4f);
        Assert.Equal(PlayerState.EnteringPortal, kora.State);
        Assert.Same(portal, kora.ExitPortal);
        Build.Run(5f, () => level.LevelState == LevelState.LevelComplete);
        Assert.Equal(PlayerState.LevelComplete, kora.State);
        Assert.Same(portal.transform, kora.transform.parent);
        Assert.Equal(Vector3.zero, kora.transform.localPosition);
        Assert.True(level.IsPauseMenuOpened());
        Assert.True(Build.Posted("Sfx/Portal/Closing"));
    }

    private static TeleporterGreen Teleporter(Vector2 position)
    {
        TeleporterGreen teleporter = Build.Trigger<TeleporterGreen>("Teleporter", position);
        teleporter.GetComponent<BoxCollider2D>().size = new Vector2(1f, 30f);
        Build.Obj("Sprite", teleporter.gameObject, "AnimatedSprite", typeof(SpriteOpacityFade), typeof(OpacityVariation));
        return teleporter;
    }

    private static int Count(string eventName, EventAction action) =>
        EventManager.Instance.PostedEvents.Count(e => e.EventName == eventName && e.Action == action);

    private static Water Pool(float height, float levelChange)
    {
        GameObject pool = Build.Obj("Water", null, null, typeof(Triggerable), typeof(Water));
        pool.GetComponent<Triggerable>().tagsList = "Water13";
        pool.transform.localScale = new Vector3(8f, height, 1f);
        Build.Set(pool.GetComponent<Water>(), "levelChange", levelChange);
        Build.Obj("FoamParticles", pool, null, typeof(ParticleSystem));
        Build.Obj("BubbleParticles", pool, null, typeof(ParticleSystem));
        return pool.GetComponent<Water>();
    }

    private static TranslatingObject Block(string name, string tags, float moveX)
    {
        GameObject block = Build.Obj(name, null, null, typeof(Triggerable), typeof(TranslatingObject));
        block.GetComponent<Triggerable>().tagsList = tags;
        Build.Set(block.GetComponent<TranslatingObject>(), "moveX", moveX);
        return block.GetComponent<TranslatingObject>();
    }
}

/// <summary>Builds objects as a scene holds them (inactive while their components and fields are
/// set, then woken together), runs frames, and destroys what it built after each test.</summary>
internal static class Build
{
    private static readonly MethodInfo AddComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);
    private static readonly List<GameObject> roots = new List<GameObject>();

    public static GameObject Obj(string name, GameObject parent, string tag, params Type[] components)
    {
        GameObject gameObject = new GameObject(name);
        if (parent == null)
        {
            gameObject.SetActive(false);
            roots.Add(gameObject);
        }
        else gameObject.transform.SetParent(parent.transform, false);
        if (tag != null) gameObject.tag = tag;
        foreach (Type type in components) AddComponent.MakeGenericMethod(type).Invoke(gameObject, null);
        return gameObject;
    }

    /// <summary>A trigger area with the given tags expression.</summary>
    public static T Trigger<T>(string name, Vector2 position, string tags = null) where T : Component
    {
        GameObject area = Obj(name, null, null, typeof(BoxCollider2D), typeof(T));
        area.GetComponent<BoxCollider2D>().isTrigger = true;
        area.transform.position = position;
        if (tags != null) Set(area.GetComponent<T>(), "tagsExpression", tags);
        return area.GetComponent<T>();
    }

    /// <summary>A plain trigger area with a tag (an enemy, a light, ...).</summary>
    public static GameObject Area(string tag, Vector2 position)
    {
        GameObject area = Obj(tag, null, tag, typeof(BoxCollider2D));
        area.GetComponent<BoxCollider2D>().isTrigger = true;
        area.transform.position = position;
        return area;
    }

    /// <summary>A moving body whose child is a player's collider.</summary>
    public static GameObject Collider(string name, Vector2 position)
    {
        GameObject body = Obj(name, null, null, typeof(Rigidbody2D));
        body.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Obj("Collider", body, "PlayerCollider", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().isTrigger = true;
        body.transform.position = position;
        return body;
    }

    /// <summary>Makes a scene's objects and wakes them together, as a scene load does.</summary>
    public static void Load(Action scene)
    {
        int first = roots.Count;
        scene();
        foreach (GameObject root in roots.GetRange(first, roots.Count - first)) root.SetActive(true);
    }

    public static void Wake(params GameObject[] objects)
    {
        foreach (GameObject gameObject in objects) gameObject.SetActive(true);
        EngineLoop.Step(GameBoot.Step);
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

    public static void Run(float seconds, Func<bool> stop = null) => EngineLoop.Run(seconds, GameBoot.Step, stop);

    public static bool Posted(string eventName, EventAction action = EventAction.PlaySound) =>
        EventManager.Instance.PostedEvents.Any(e => e.EventName == eventName && e.Action == action);

    /// <summary>Destroys the built objects with their messages, so the game's static lists drop them.</summary>
    public static void Clear()
    {
        foreach (GameObject root in roots) if (root) UnityEngine.Object.Destroy(root);
        roots.Clear();
        EngineLoop.Step(GameBoot.Step);
    }
}
