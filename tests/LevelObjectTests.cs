/*
 * Each test builds level objects from components, wakes them, drives the frame loop with Run and
 * then checks positions, flags, static state and the sound events posted. StepOn and StepOff move
 * a collider between the origin, where the tests place their triggers, and x 10, away from them,
 * then run frames for the given seconds. Block, Pool, Teleporter and Part assemble the component
 * sets the tests need; Block and Pool fill each Triggerable's tag list, which
 * TriggerObjectsWithTags and GetObjectsWithTags match against. Several checks read static state,
 * such as GravitySwitch.InvertGravity, Bou.Instance and LevelPart.LevelPartAt.
 */
using System;
using System.Linq;
using Fabric;
using Priravia.Behaviours;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Audio;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>Switches, gravity switches, water, moving and hidden blocks, portals and teleporters,
/// on objects built as a level's scene holds them, run by the frame loop after a boot.</summary>
public class LevelObjectTests : SceneTest
{
    [Fact]
    public void SwitchDrivesOnlyItsTriggerablesAndReleasesAfterItsDelay()
    {
        Boot();
        // The pad sits at the origin with the tags Door13; the door carries Door13 among its tags
        // while the other block carries only Red, so only the door should follow the pad. Kora
        // starts at x 10, off the pad.
        Switch pad = CreateTrigger<Switch>("Switch", Vector2.zero, "Door13");
        TranslatingObject door = Block("Door", "Door13 Red", 4f);
        TranslatingObject other = Block("Other", "Red", 4f);
        GameObject kora = CreateCollider("Kora", new Vector2(10f, 0f));
        Wake(pad.gameObject, door.gameObject, other.gameObject, kora);

        // One second on the pad presses it and moves the door its full 4 units along x, while the
        // other block stays at zero.
        StepOn(kora, 1f);
        Assert.True(pad.Triggered);
        Assert.Equal(door.EndPosition, (Vector2)door.transform.position);
        Assert.Equal(Vector2.zero, (Vector2)other.transform.position);

        // Still pressed before the delay; released after it, and a new press drives the door back.
        Run(1.4f);
        Assert.True(pad.Triggered);
        // Leaving for 0.3 s is enough to release the pad, because the 1.4 s already spent on it
        // ran past its delay.
        StepOff(kora, 0.3f);
        Assert.False(pad.Triggered);
        // The second press toggles the door back to StartPosition, so each trigger alternates the
        // block between its two ends.
        StepOn(kora, 1f);
        Assert.Equal(door.StartPosition, (Vector2)door.transform.position);
    }

    [Fact]
    public void SingleUseSwitchNeverReleases()
    {
        Boot();
        Switch pad = CreateTrigger<Switch>("Switch", Vector2.zero, "Door13b");
        // isSingleUse is set before Wake, so the pad starts up single-use.
        Set(pad, "isSingleUse", true);
        TranslatingObject door = Block("Door", "Door13b", 4f);
        GameObject kora = CreateCollider("Kora", Vector2.zero);
        Wake(pad.gameObject, door.gameObject, kora);
        // Kora starts on the pad, so 0.1 s presses it; after 3 s off and a new press, TriggerCount
        // is still 1 and the door has stayed at its end.
        Run(0.1f);
        StepOff(kora, 3f);
        StepOn(kora, 1f);
        Assert.True(pad.Triggered);
        Assert.Equal(1, pad.TriggerCount);
        Assert.Equal(door.EndPosition, (Vector2)door.transform.position);
    }

    /// <summary>
    /// By the expected results, terms split by spaces must all hold, a term may join alternatives
    /// with |, and a leading ! negates the whole term. For "T13 !Blue|Green", Red ("T13 Red")
    /// matches, Green is dropped for Green and Blue for Blue. Tidying collapses repeated spaces,
    /// removes spaces around | and drops bare "!" tokens.
    /// </summary>
    [Theory]
    [InlineData("T13  !Blue|Green", "T13 !Blue|Green", "Red")]
    [InlineData("T13 Red | !Green", "T13 Red|Green", "Red Green Blue")]
    [InlineData("T13 ! !Blue !", "T13 !Blue", "Red Green")]
    [InlineData("", "", "")]
    public void SwitchTagsExpressionIsTidiedThenPicksTheObjectsWithAllItsTags(string expression, string tidied, string picked)
    {
        Boot();
        Switch pad = CreateTrigger<Switch>("Switch", Vector2.zero, expression);
        GameObject[] blocks = { Block("Red", "T13 Red", 1f).gameObject, Block("Green", "Green T13", 1f).gameObject, Block("Blue", "T13 Blue Red", 1f).gameObject };
        // Prepend makes the pad the first object woken, ahead of the blocks.
        Wake(blocks.Prepend(pad.gameObject).ToArray());

        Assert.Equal(tidied, pad.Tags);
        // Names come back in creation order, joined by single spaces; an empty expression picks
        // nothing.
        Assert.Equal(picked, string.Join(" ", Triggerable.GetObjectsWithTags(pad.Tags).Select(t => t.name)));
    }

    [Fact]
    public void MovingBlocksGoToTheirEndAndBackSharingOneLoopSound()
    {
        Boot();
        TranslatingObject a = Block("A", "Gate13", 3f);
        TranslatingObject b = Block("B", "Gate13", 6f);
        Wake(a.gameObject, b.gameObject);

        // Both blocks share the tag Gate13, so one call starts both of them, although b has twice
        // as far to go.
        Triggerable.TriggerObjectsWithTags("Gate13");
        Run(0.1f);
        Assert.True(a.Moving && b.Moving);
        Run(2f);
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
        // The play count is still 1 after the instant trigger, so that return posted no new loop
        // sound.
        Assert.Equal(1, Count("Sfx/Mechanisms/PivotLong", EventAction.PlaySound));
    }

    [Fact]
    public void ResizingBlockTriggeredInstantlyMidResizeStaysAtItsNewSize()
    {
        Boot();
        // The resize factor is 2 by 3, starting from a scale of one.
        GameObject block = Create("Grower", null, null, typeof(Triggerable), typeof(ResizingObject));
        block.GetComponent<Triggerable>().tagsList = "Grow13";
        Set(block.GetComponent<ResizingObject>(), "resizeFactor", new Vector2(2f, 3f));
        Wake(block);

        Triggerable.TriggerObjectsWithTags("Grow13");
        Run(0.5f);
        // Half a second into the resize, an instant trigger is expected to stop it at once, and
        // after a further second the scale is still (1, 1, 1).
        Triggerable.TriggerObjectsWithTagsInstantly("Grow13");
        Assert.False(block.GetComponent<ResizingObject>().Moving);
        Run(1f);
        Assert.Equal(Vector3.one, block.transform.localScale);
    }

    [Fact]
    public void FallingRockRumblesOnlyWhileTheCameraShakes()
    {
        Boot();
        GameObject rock = Create("Rock", null, null, typeof(Triggerable), typeof(TranslatingSolidBlock));
        rock.GetComponent<Triggerable>().tagsList = "Rock13";
        // The rock falls 3 units along y when triggered.
        Set(rock.GetComponent<TranslatingSolidBlock>(), "moveY", -3f);
        Wake(rock);

        Triggerable.TriggerObjectsWithTags("Rock13");
        // The rumble is posted within 1.9 s and its stop only comes between 1.9 and 2.1 s after
        // the trigger.
        Run(1.9f);
        Assert.True(Posted("Sfx/RockFall"));
        Assert.False(Posted("Sfx/RockFall", EventAction.StopSound));
        Run(0.2f);
        Assert.True(Posted("Sfx/RockFall", EventAction.StopSound));
    }

    [Fact]
    public void DestroyingAReplacedBouOrLevelPartLeavesItsSuccessorRegistered()
    {
        // EnterLevel builds the level "1-A2" with a player at the origin.
        EnterLevel(() => CreatePlayer(0, Vector2.zero), "1-A2");
        Bou first = Bou.Instance;
        // A second Bou is made from the prefab under the same parent as the first, so two
        // instances exist before the first is destroyed.
        Bou second = Layout.CreateGameObject("Prefabs/InGame/Bou", first.transform.parent).GetComponent<Bou>();
        LevelPart firstPart = Part("First"), secondPart = Part("Second");
        Wake(firstPart.gameObject);
        Wake(secondPart.gameObject);

        // Object.Destroy takes effect at the end of the frame, so Run(Step) lets one frame pass
        // before the static references are checked.
        UnityEngine.Object.Destroy(first.gameObject);
        UnityEngine.Object.Destroy(firstPart.gameObject);
        Run(Step);
        Assert.False(Bou.Destroyed);
        Assert.Same(second, Bou.Instance);
        Assert.Same(secondPart, LevelPart.LevelPartAt(0));
    }

    [Fact]
    public void WaterRisesByItsLevelChangeWithItsBottomKeptAndFallsBack()
    {
        Boot();
        // A pool 4 high with its centre at y 0 spans from -2 to 2, and its level change is 2.
        Water water = Pool(4f, 2f);
        Wake(water.gameObject);

        Triggerable.TriggerObjectsWithTags("Water13");
        Run(2f);
        Assert.False(water.LevelChanging);
        // After rising, the height is 4 + 2 = 6 with its bottom still at -2, so the centre is at
        // -2 + 3 = 1 and the surface is at 1 + 3 = 4.
        Assert.Equal(1f, water.transform.position.y, 3);
        Assert.Equal(6f, water.transform.localScale.y, 3);
        Assert.Equal(4f, water.WaterLevel(), 3);
        Assert.True(Posted("Sfx/Water/Up") && Posted("Sfx/Water/Up", EventAction.StopSound));

        // A second trigger lowers it back to the original centre 0 and height 4.
        Triggerable.TriggerObjectsWithTags("Water13");
        Run(2f);
        Assert.Equal(0f, water.transform.position.y, 3);
        Assert.Equal(4f, water.transform.localScale.y, 3);
    }

    [Fact]
    public void WaterLoweredBelowOneUnitHighIsHeldAtOneAndStartsAtItsTop()
    {
        Boot();
        // A change of -5 would leave 4 - 5 = -1 in height; it is held at 1, and with its bottom
        // kept at -2 the centre ends at -1.5.
        Water water = Pool(4f, -5f);
        Wake(water.gameObject);

        Triggerable.TriggerObjectsWithTags("Water13");
        Run(3f);
        Assert.Equal(-1.5f, water.transform.position.y, 3);
        Assert.Equal(1f, water.transform.localScale.y, 3);
    }

    [Fact]
    public void RunicRockRevealsHiddenBlocksUntilNineSecondsAfterThePlayerLeaves()
    {
        // These locals are filled inside the setup callback so the test can reach the objects
        // after the level has started.
        SpriteOpacityFade rockLight = null;
        SpriteRenderer blockLight = null;
        GameObject kora = null;
        EnterLevel(() =>
        {
            GameObject rock = Create("Rock", null, null, typeof(BoxCollider2D), typeof(Animator), typeof(RunicRock));
            rock.GetComponent<BoxCollider2D>().isTrigger = true;
            rockLight = Create("Light", rock, "LightChild", typeof(SpriteOpacityFade)).GetComponent<SpriteOpacityFade>();
            GameObject block = Create("Block", null, null, typeof(HiddenBlock));
            // Given this 10 by 4 block, the level's init is expected to size the block's light
            // child to 1.3 by 0.7.
            block.transform.localScale = new Vector3(10f, 4f, 1f);
            blockLight = Create("Light", block, "LightChild", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            kora = CreateCollider("Kora", new Vector2(10f, 0f));
        });
        // The level's init hides the blocks.
        MaterialOpacityFade blocks = HiddenBlocksFader.Instance.GetComponent<MaterialOpacityFade>();
        Assert.Equal(0f, blocks.CurrentValue);
        Assert.Equal(1.3f, blockLight.size.x, 3);
        Assert.Equal(0.7f, blockLight.size.y, 3);

        // 1.5 s on the rock fully reveals the hidden blocks, raises the HIDDEN_BLOCKS mix
        // parameter to 1 and fades the rock's own light to 0.
        StepOn(kora, 1.5f);
        Assert.Equal(1f, blocks.CurrentValue);
        Assert.Equal(1f, EventManager.Instance.GetGlobalParameter(MixParameters.HIDDEN_BLOCKS));
        Assert.Equal(0f, rockLight.CurrentValue);

        // Revealed while the player stays, and for nine seconds after it leaves.
        Run(10f);
        // The blocks are still shown 8.5 s after Kora leaves and hidden again 10.5 s after it.
        StepOff(kora, 8.5f);
        Assert.Equal(1f, blocks.CurrentValue);
        Run(2f);
        Assert.Equal(0f, blocks.CurrentValue);
        Assert.Equal(0f, EventManager.Instance.GetGlobalParameter(MixParameters.HIDDEN_BLOCKS));
        Assert.Equal(1f, rockLight.CurrentValue);
    }

    [Fact]
    public void GravitySwitchInvertsGravityForEveryoneOnceItsDelayHasRun()
    {
        Boot();
        // The switch has no tags; its children are built with the names and fades found on a
        // gravity switch in a scene.
        GravitySwitch gravity = CreateTrigger<GravitySwitch>("Gravity", Vector2.zero);
        GameObject sprite = Create("Sprite", gravity.gameObject, "AnimatedSprite", typeof(SpriteColorFade));
        Create("Light", sprite, "LightChild", typeof(SpriteColorFade));
        Create("RealLight", gravity.gameObject, "RealLightChild", typeof(LightColorFade));
        GameObject kora = CreateCollider("Kora", new Vector2(10f, 0f));
        Wake(gravity.gameObject, kora);
        int changes = 0;
        // GravityChanged is a static event, so this counter sees every flip from any switch.
        GravitySwitch.GravityChanged += () => changes++;

        // One 0.1 s touch inverts gravity: direction -1, angle 180, the GRAVITY mix parameter set
        // to 1 and the On sound posted.
        StepOn(kora, 0.1f);
        Assert.True(GravitySwitch.InvertGravity);
        Assert.Equal(-1f, GravitySwitch.GravityDirection);
        Assert.Equal(180f, GravitySwitch.GravityAngle);
        Assert.Equal(1f, EventManager.Instance.GetGlobalParameter(MixParameters.GRAVITY));
        Assert.True(Posted("Sfx/Gravity/On"));

        // A new touch inside the delay does nothing; after it, gravity is back.
        StepOff(kora, 0.1f);
        StepOn(kora, 0.1f);
        Assert.True(GravitySwitch.InvertGravity);
        // After 2.5 s off, the delay has run, so the next touch turns gravity back; the counter
        // now holds both flips.
        StepOff(kora, 2.5f);
        StepOn(kora, 0.1f);
        Assert.False(GravitySwitch.InvertGravity);
        Assert.Equal(1f, GravitySwitch.GravityDirection);
        Assert.Equal(2, changes);
    }

    [Fact]
    public void TeleporterSendsThePlayerToItsPairAtTheSameHeightWithoutBouncingBack()
    {
        Player kora = null;
        TeleporterGreen a = null, b = null;
        // The teleporters stand at (3, 0) and (20, 10), each set as the other's destination.
        EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            a = Teleporter(new Vector2(3f, 0f));
            b = Teleporter(new Vector2(20f, 10f));
            Set(a, "destination", b);
            Set(b, "destination", a);
        });
        // Holding Space keeps the player going until the checks end.
        Input.PressKey(KeyCode.Space);
        Vector2 before = Vector2.zero;
        // The predicate ends the run once x passes 10, which only a teleport can do within 0.5 s,
        // and before keeps the position from the last frame before it.
        Run(0.5f, () => { if (kora.transform.position.x > 10f) return true; before = kora.transform.position; return false; });
        Vector2 arrival = kora.transform.position;
        Assert.Equal(20f, arrival.x, 3);
        // The arrival is 10 units higher than the pair's height offset, at most half a unit below
        // the height the player left at.
        Assert.InRange(arrival.y - 10f, before.y - 0.5f, before.y);
        Assert.True(Priravia.Engine.Platforms.Achievement.TheCakeIsALie.Unlocked);

        // It runs on through its arrival: it is not sent back.
        Run(0.3f);
        Assert.True(kora.transform.position.x > 22f);
        Assert.Equal(1, Count("Sfx/Teleporter/Activation", EventAction.PlaySound));
    }

    [Fact]
    public void PortalOpensOnceItsCrystalIsTakenThenDrawsThePlayerInAndCompletesTheLevel()
    {
        Player kora = null;
        Portal portal = null;
        Crystal crystal = null;
        // The crystal starts 3 units above the player, so it is not collected in the first 0.1 s.
        Level level = EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            portal = CreatePortal(new Vector2(5f, -5f));
            crystal = CreateTrigger<Crystal>("Crystal", new Vector2(0f, 3f));
        });
        Input.PressKey(KeyCode.Space);
        Run(0.1f);
        Assert.False(portal.Open);
        // Moving the crystal onto the player takes it; one frame later the portal is open, ten
        // shards exist and the portal is on the PlayerTriggers layer.
        crystal.transform.position = Vector3.zero;
        Run(Step);
        Assert.True(portal.Open);
        Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<CrystalShard>().Length);
        Assert.Equal((int)Layer.PlayerTriggers, portal.gameObject.layer);

        // The portal at (5, -5) draws the player in within 0.4 s.
        Run(0.4f);
        Assert.Equal(PlayerState.EnteringPortal, kora.State);
        Assert.Same(portal, kora.ExitPortal);
        // The run stops as soon as the level reports LevelComplete, within 5 s at most.
        Run(5f, () => level.LevelState == LevelState.LevelComplete);
        Assert.Equal(PlayerState.LevelComplete, kora.State);
        // The player ends parented to the portal at its local origin.
        Assert.Same(portal.transform, kora.transform.parent);
        Assert.Equal(Vector3.zero, kora.transform.localPosition);
        Assert.True(level.IsPauseMenuOpened());
        Assert.True(Posted("Sfx/Portal/Closing"));
        // The shards have flown into the portal.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CrystalShard>());
    }

    /// <summary>The player's body steps onto the areas at the origin, or off them; then frames run.</summary>
    private static void StepOn(GameObject body, float seconds)
    {
        body.transform.position = Vector3.zero;
        Run(seconds);
    }

    private static void StepOff(GameObject body, float seconds)
    {
        body.transform.position = new Vector3(10f, 0f, 0f);
        Run(seconds);
    }

    private static TeleporterGreen Teleporter(Vector2 position)
    {
        // The collider is one unit wide and 30 high, centred on the given position.
        TeleporterGreen teleporter = CreateTrigger<TeleporterGreen>("Teleporter", position);
        teleporter.GetComponent<BoxCollider2D>().size = new Vector2(1f, 30f);
        // The sprite child is named AnimatedSprite and carries an opacity fade and an opacity
        // variation.
        Create("Sprite", teleporter.gameObject, "AnimatedSprite", typeof(SpriteOpacityFade), typeof(OpacityVariation));
        return teleporter;
    }

    private static Water Pool(float height, float levelChange)
    {
        GameObject pool = Create("Water", null, null, typeof(Triggerable), typeof(Water));
        pool.GetComponent<Triggerable>().tagsList = "Water13";
        // The height goes into the y scale, so the pool's centre is its position.
        pool.transform.localScale = new Vector3(8f, height, 1f);
        Set(pool.GetComponent<Water>(), "levelChange", levelChange);
        // Both particle systems are children of the pool, named FoamParticles and BubbleParticles.
        Create("FoamParticles", pool, null, typeof(ParticleSystem));
        Create("BubbleParticles", pool, null, typeof(ParticleSystem));
        return pool.GetComponent<Water>();
    }

    /// <summary>A level part at index 0, with the camera target a scene gives it.</summary>
    private static LevelPart Part(string name)
    {
        GameObject part = Create(name, null, null, typeof(LevelPart));
        // The CameraTarget object is nested under a BasicStuff child of the part.
        Create("CameraTarget", Create("BasicStuff", part, null), "CameraTarget", typeof(CameraTarget));
        return part.GetComponent<LevelPart>();
    }

    private static TranslatingObject Block(string name, string tags, float moveX)
    {
        // The tags go into the Triggerable's tag list and moveX is the distance the block travels
        // along x.
        GameObject block = Create(name, null, null, typeof(Triggerable), typeof(TranslatingObject));
        block.GetComponent<Triggerable>().tagsList = tags;
        Set(block.GetComponent<TranslatingObject>(), "moveX", moveX);
        return block.GetComponent<TranslatingObject>();
    }
}
