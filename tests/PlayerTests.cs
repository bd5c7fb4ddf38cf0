using System;
using System.IO;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.StateMachines;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The players in a level: input, moves and jumps, death and restart, collectables.</summary>
public class PlayerTests : IDisposable
{
    private readonly StringWriter log = InLevel.Log();

    public void Dispose() => InLevel.Leave(log);

    [Fact]
    public void JumpKeyStartsThePlayerWhoRunsAndJumpsFromTheGround()
    {
        Player kora = null;
        Level level = InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            InLevel.Ground(new Vector2(0f, -2f), new Vector2(40f, 2f));
        });
        Build.Run(0.5f);
        Assert.Equal(PlayerState.Init, kora.State);
        Assert.Equal(0f, kora.transform.position.x, 3);

        Input.PressKey(KeyCode.Space);
        Build.Run(0.1f);
        Assert.Equal(PlayerState.Active, kora.State);
        Assert.Equal(LevelState.LevelStarted, level.LevelState);
        Assert.True(kora.transform.position.x > 0f);

        Input.PressKey(KeyCode.Space);
        Build.Run(0.2f);
        Assert.Equal(1, kora.JumpCount);
        Assert.True(kora.transform.position.y > 1f);
    }

    [Fact]
    public void DeathOnAnEnemyRestartsTheLevel()
    {
        Player kora = null;
        Level level = InLevel.Enter(() => kora = InLevel.Player(0, Vector2.zero));
        Player first = kora;
        Build.Wake(Build.Area("Enemy Spike", Vector2.zero));
        Build.Run(0.1f);
        Assert.Equal(PlayerState.Dead, first.State);
        Assert.True(Build.Posted("Sfx/Player1/Death"));

        Build.Run(0.3f);
        Assert.False(GameEngine.Instance.LayoutChangeStarted);
        Build.Run(0.2f);
        Assert.True(GameEngine.Instance.LayoutChangeStarted);
        GameBoot.RunUntil(level.LayoutName, 3f);
        Assert.True(GameEngine.Instance.LayoutRestarted);
        Assert.Same(level, GameEngine.Instance.CurrentLayout);
        // The scene is made anew: a new player waits for its first jump.
        Assert.True(first == null);
        Assert.Same(kora, Player.FirstPlayer());
        Assert.Equal(PlayerState.Init, kora.State);
    }

    [Fact]
    public void CollectableTakenIsRecordedWhenThePortalIsReached()
    {
        Player kora = null;
        Collectable star = null;
        Level level = InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            star = Build.Trigger<Collectable>("Star", new Vector2(1.9f, -1.9f));
            InLevel.Portal(new Vector2(5f, -5f));
        });
        Input.PressKey(KeyCode.Space);
        Build.Run(0.3f);
        Assert.True(star == null);
        Assert.True(Build.Posted("Sfx/Collectable/PickUp"));
        Assert.False(level.SaveData.collectablePickedUp);

        Build.Run(0.2f);
        Assert.Equal(LevelState.PortalReached, level.LevelState);
        Assert.True(level.SaveData.complete && level.SaveData.collectablePickedUp);
        Assert.InRange(level.SaveData.bestTime, 0.2f, 0.6f);
    }

    [Fact]
    public void CollectableLeftIsNotRecorded()
    {
        Level level = InLevel.Enter(() =>
        {
            InLevel.Player(0, Vector2.zero);
            Build.Trigger<Collectable>("Star", new Vector2(-5f, 0f));
            InLevel.Portal(new Vector2(5f, -5f));
        });
        Input.PressKey(KeyCode.Space);
        Build.Run(0.5f);
        Assert.True(level.SaveData.complete);
        Assert.False(level.SaveData.collectablePickedUp);
    }

    [Theory]
    [InlineData("ground", 40.625f, false)]
    [InlineData("ground wall", 32.8125f, false)]
    [InlineData("wall", 37.5f - 93.75f * 0.02f, true)]
    [InlineData("ground water", 26.875f, false)]
    [InlineData("roof inverted", -40.625f, false)]
    public void JumpStrengthAndTurnFollowWhatThePlayerTouches(string touching, float speed, bool turns)
    {
        Player kora = null;
        InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            if (touching.Contains("ground")) InLevel.Ground(new Vector2(0f, -2f), new Vector2(8f, 2f));
            if (touching.Contains("roof")) InLevel.Ground(new Vector2(0f, 2f), new Vector2(8f, 2f));
            if (touching.Contains("wall")) InLevel.Ground(new Vector2(2f, 0f), new Vector2(2f, 8f));
            if (touching.Contains("water")) InLevel.Ground(new Vector2(0f, -1f), new Vector2(8f, 2f)).layer = (int)Layer.Water;
        });
        GravitySwitch.InvertGravity = touching.Contains("inverted");
        for (int press = 0; press < 2; press++)
        {
            Input.PressKey(KeyCode.Space);
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);
        }
        Assert.Equal(1, kora.JumpCount);
        Assert.Equal(speed, kora.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Equal(turns, kora.Direction);
        GravitySwitch.InvertGravity = false;
    }

    [Theory]
    [InlineData(null, "Enemy Slime", true)]
    [InlineData("LightImpregnation", "Enemy Slime", false)]
    [InlineData("LightImpregnation", "Enemy Spike", true)]
    public void EnemyKillsUnlessTheLightProtectsFromIt(string protection, string enemy, bool dies)
    {
        Player kora = null;
        InLevel.Enter(() => kora = InLevel.Player(0, Vector2.zero));
        if (protection == "LightImpregnation")
        {
            Build.Wake(Build.Area(protection, Vector2.zero));
            Assert.True(kora.HasLight);
        }
        Build.Wake(Build.Area(enemy, Vector2.zero));
        Build.Run(0.1f);
        Assert.Equal(dies ? PlayerState.Dead : PlayerState.Init, kora.State);
    }

    [Theory]
    [InlineData(-2f, false)]
    [InlineData(-4f, true)]
    public void BlockClosingOverThePlayerCrushesItButTouchingDoesNot(float moveY, bool dies)
    {
        Player kora = null;
        InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            kora.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.98f, 1.98f);
            GameObject block = InLevel.Ground(new Vector2(0f, 4f), new Vector2(3f, 3f));
            block.AddComponent<Priravia.Behaviours.Triggerable>().tagsList = "Crusher13";
            Build.Set(block.AddComponent<TranslatingObject>(), "moveY", moveY);
        });
        Player first = kora;
        Priravia.Behaviours.Triggerable.TriggerObjectsWithTags("Crusher13");
        Build.Run(1f);
        Assert.Equal(dies ? PlayerState.Dead : PlayerState.Init, first.State);
    }

    [Fact]
    public void InCoopTheFirstPlayerAtThePortalCirclesItUntilTheOtherComes()
    {
        Player kora = null, lora = null;
        Portal portal = null;
        Level level = InLevel.Enter(() =>
        {
            kora = InLevel.Player(0, Vector2.zero);
            lora = InLevel.Player(1, Vector2.zero);
            portal = InLevel.Portal(new Vector2(5f, -5f));
        }, "A2", true);
        Assert.Equal((int)Layer.Player2, lora.gameObject.layer);
        level.JumpPressed(0);
        Build.Run(0.6f);
        Assert.Equal(PlayerState.OnPortal, kora.State);
        Assert.Equal(LevelState.LevelStarted, level.LevelState);
        Assert.Equal(PlayerState.Init, lora.State);

        level.JumpPressed(1);
        Build.Run(0.6f);
        Assert.Equal(LevelState.PortalReached, level.LevelState);
        Assert.Equal(PlayerState.EnteringPortal, kora.State);
        Assert.Equal(PlayerState.EnteringPortal, lora.State);
    }
}

/// <summary>A level entered after a boot, its scene holding the objects a test builds: they are
/// made and woken on each load of the scene (a restart too), before the level starts.</summary>
internal static class InLevel
{
    public static Level Enter(Action scene, string levelName = "B1", bool coop = false)
    {
        GameBoot.Boot();
        if (coop)
        {
            // Co-op is chosen on the way to the level selection.
            GameEngine.Instance.GoToLevelSelection(true, false);
            GameBoot.RunUntil(GameEngine.Instance.layoutCoopControlsSelection.LayoutName, 5f);
        }
        Level level = GameEngine.Instance.GetStory(coop)[coop ? 1 : 4][levelName];
        // The scene's objects come before the engine's handler, as a loaded scene's objects do.
        var engine = (UnityAction<Scene, LoadSceneMode>)Delegate.CreateDelegate(typeof(UnityAction<Scene, LoadSceneMode>), GameEngine.Instance, "OnLayoutLoaded");
        SceneManager.sceneLoaded -= engine;
        SceneManager.sceneLoaded += (loaded, mode) =>
        {
            if (loaded.name != level.LayoutName) return;
            Build.Load(() =>
            {
                // A level's camera also fades its background.
                GameObject camera = Build.Obj("LevelCamera", null, null, typeof(MoveTo), typeof(MainCamera));
                Build.Obj("CameraChild", camera, null, typeof(BackgroundColorFade));
                scene?.Invoke();
            });
        };
        SceneManager.sceneLoaded += engine;
        GameEngine.Instance.GoToLayout(level);
        GameBoot.RunUntil(level.LayoutName, 5f);
        return level;
    }

    private static TextWriter console;

    /// <summary>Captures what the test prints; Leave fails it if a game message threw.</summary>
    public static StringWriter Log()
    {
        console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    public static void Leave(StringWriter log)
    {
        Build.Clear();
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    /// <summary>A solid platform of the given world size.</summary>
    public static GameObject Ground(Vector2 position, Vector2 size)
    {
        GameObject ground = Build.Obj("Ground", null, null, typeof(BoxCollider2D));
        ground.layer = (int)Layer.Platforms;
        ground.transform.position = position;
        ground.transform.localScale = new Vector3(size.x, size.y, 1f);
        return ground;
    }

    /// <summary>An exit portal (index 0) whose trigger reaches far up and down.</summary>
    public static Portal Portal(Vector2 position)
    {
        GameObject portal = Build.Obj("Portal", null, "Portal", typeof(BoxCollider2D), typeof(Portal));
        portal.GetComponent<BoxCollider2D>().isTrigger = true;
        portal.GetComponent<BoxCollider2D>().size = new Vector2(1f, 30f);
        portal.transform.position = position;
        Build.Obj("Sprite", portal, "AnimatedSprite", typeof(SizeVariation), typeof(SpriteOpacityFade), typeof(Resize));
        Build.Obj("Light", portal, "LightChild", typeof(OpacityVariation), typeof(SizeVariation), typeof(SpriteOpacityFade), typeof(Resize));
        return portal.GetComponent<Portal>();
    }

    /// <summary>A player with the children its code looks up.</summary>
    public static Player Player(int index, Vector2 position)
    {
        GameObject root = Build.Obj(index == 0 ? "Kora" : "Lora", null, "Player", typeof(MoveTo), typeof(Player));
        root.layer = (int)Layer.Player1;
        root.transform.position = position;
        root.GetComponent<Rigidbody2D>().gravityScale = 0f;
        Build.Set(root.GetComponent<Player>(), "playerIndex", index);
        Build.Set(root.GetComponent<HorizontalVariation>(), "startsActive", false);
        Build.Set(root.GetComponent<VerticalVariation>(), "startsActive", false);
        GameObject collider = Build.Obj("Collider", root, "PlayerCollider", typeof(BoxCollider2D), typeof(CollisionNotifier));
        collider.layer = (int)Layer.Player1Collider;
        collider.GetComponent<BoxCollider2D>().isTrigger = true;
        collider.GetComponent<BoxCollider2D>().size = new Vector2(1.98f, 1.98f);
        GameObject sprite = Build.Obj("Sprite", root, "AnimatedSprite", typeof(Animator), typeof(Resize), typeof(SpriteColorFade));
        sprite.GetComponent<Animator>().AddBehaviour(index == 0 ? new PlayerStateKoraDefault() : (StandardStateBehaviour)new PlayerStateLoraDefault(), "Default");
        Build.Obj("Light", root, "LightChild", typeof(Animator), typeof(SizeVariation), typeof(OpacityVariation), typeof(SpriteOpacityFade), typeof(Resize), typeof(SpriteColorFade));
        Build.Obj("RealLight", root, "RealLightChild", typeof(LightRangeFade));
        GameObject halo = Build.Obj("Halo", root, "Player Light", typeof(Resize));
        Build.Obj("Sprite", halo, "AnimatedSprite", typeof(SpriteRenderer));
        Build.Obj("Shadow", root, "PlayerShadow", typeof(Resize));
        Build.Obj("Move", root, "MoveParticles", typeof(ParticleSystem));
        Build.Obj("Remnant", root, "RemnantImage", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        Build.Obj("Death", root, "DeathParticles", typeof(ParticleSystem));
        return root.GetComponent<Player>();
    }
}
