using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>The players in a level: input, moves and jumps, death and restart, collectables.</summary>
public class PlayerTests : SceneTest
{
    [Fact]
    public void JumpKeyStartsThePlayerWhoRunsAndJumpsFromTheGroundWithBouFollowing()
    {
        Player kora = null;
        Level level = EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            CreateGround(new Vector2(0f, -2f), new Vector2(40f, 2f));
        }, "1-A2");
        Run(0.5f);
        Assert.Equal(PlayerState.Init, kora.State);
        Assert.Equal(0f, kora.transform.position.x, 3);
        // In worlds 1 to 3 the player brings Bou, who comes to him from above.
        Bou bou = Bou.Instance;
        Assert.True(bou.transform.position.magnitude < 0.01f);

        Input.PressKey(KeyCode.Space);
        Run(0.1f);
        Assert.Equal(PlayerState.Active, kora.State);
        Assert.Equal(LevelState.LevelStarted, level.LevelState);
        Assert.True(kora.transform.position.x > 0f);

        Input.PressKey(KeyCode.Space);
        Run(0.2f);
        Assert.Equal(1, kora.JumpCount);
        Assert.True(kora.transform.position.y > 1f);
        Assert.True(bou.IsMoving() && bou.transform.position.x > 0.4f);
    }

    [Fact]
    public void DeathOnAnEnemyRestartsTheLevel()
    {
        Player kora = null;
        Level level = EnterLevel(() => kora = CreatePlayer(0, Vector2.zero));
        Player first = kora;
        Wake(CreateArea("Enemy Spike", Vector2.zero));
        Run(0.1f);
        Assert.Equal(PlayerState.Dead, first.State);
        Assert.True(Posted("Sfx/Player1/Death"));

        Run(0.3f);
        Assert.False(GameEngine.Instance.LayoutChangeStarted);
        Run(0.2f);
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
        Level level = EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            star = CreateTrigger<Collectable>("Star", new Vector2(1.9f, -1.9f));
            CreatePortal(new Vector2(5f, -5f));
        });
        Input.PressKey(KeyCode.Space);
        Run(0.3f);
        Assert.True(star == null);
        Assert.True(Posted("Sfx/Collectable/PickUp"));
        Assert.False(level.SaveData.collectablePickedUp);

        Run(0.2f);
        Assert.Equal(LevelState.PortalReached, level.LevelState);
        Assert.True(level.SaveData.complete && level.SaveData.collectablePickedUp);
        Assert.InRange(level.SaveData.bestTime, 0.2f, 0.6f);
    }

    [Fact]
    public void CollectableLeftIsNotRecorded()
    {
        Level level = EnterLevel(() =>
        {
            CreatePlayer(0, Vector2.zero);
            CreateTrigger<Collectable>("Star", new Vector2(-5f, 0f));
            CreatePortal(new Vector2(5f, -5f));
        });
        Input.PressKey(KeyCode.Space);
        Run(0.5f);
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
        EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            if (touching.Contains("ground")) CreateGround(new Vector2(0f, -2f), new Vector2(8f, 2f));
            if (touching.Contains("roof")) CreateGround(new Vector2(0f, 2f), new Vector2(8f, 2f));
            if (touching.Contains("wall")) CreateGround(new Vector2(2f, 0f), new Vector2(2f, 8f));
            if (touching.Contains("water")) CreateGround(new Vector2(0f, -1f), new Vector2(8f, 2f)).layer = (int)Layer.Water;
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
    }

    [Theory]
    [InlineData(null, "Enemy Slime", true)]
    [InlineData("LightImpregnation", "Enemy Slime", false)]
    [InlineData("LightImpregnation", "Enemy Spike", true)]
    public void EnemyKillsUnlessTheLightProtectsFromIt(string protection, string enemy, bool dies)
    {
        Player kora = null;
        EnterLevel(() => kora = CreatePlayer(0, Vector2.zero));
        if (protection == "LightImpregnation")
        {
            Wake(CreateArea(protection, Vector2.zero));
            Assert.True(kora.HasLight);
        }
        Wake(CreateArea(enemy, Vector2.zero));
        Run(0.1f);
        Assert.Equal(dies ? PlayerState.Dead : PlayerState.Init, kora.State);
    }

    [Theory]
    [InlineData(-2f, false)]
    [InlineData(-4f, true)]
    public void BlockClosingOverThePlayerCrushesItButTouchingDoesNot(float moveY, bool dies)
    {
        Player kora = null;
        EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            kora.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.98f, 1.98f);
            GameObject block = CreateGround(new Vector2(0f, 4f), new Vector2(3f, 3f));
            block.AddComponent<Priravia.Behaviours.Triggerable>().tagsList = "Crusher13";
            Set(block.AddComponent<TranslatingObject>(), "moveY", moveY);
        });
        Player first = kora;
        Priravia.Behaviours.Triggerable.TriggerObjectsWithTags("Crusher13");
        Run(1f);
        Assert.Equal(dies ? PlayerState.Dead : PlayerState.Init, first.State);
    }

    [Fact]
    public void InCoopTheFirstPlayerAtThePortalCirclesItUntilTheOtherComes()
    {
        Player kora = null, lora = null;
        Portal portal = null;
        Level level = EnterLevel(() =>
        {
            kora = CreatePlayer(0, Vector2.zero);
            lora = CreatePlayer(1, Vector2.zero);
            portal = CreatePortal(new Vector2(5f, -5f));
        }, "1-A2", true);
        Assert.Equal((int)Layer.Player2, lora.gameObject.layer);
        level.JumpPressed(0);
        Run(0.6f);
        Assert.Equal(PlayerState.OnPortal, kora.State);
        Assert.Equal(LevelState.LevelStarted, level.LevelState);
        Assert.Equal(PlayerState.Init, lora.State);

        level.JumpPressed(1);
        Run(0.6f);
        Assert.Equal(LevelState.PortalReached, level.LevelState);
        Assert.Equal(PlayerState.EnteringPortal, kora.State);
        Assert.Equal(PlayerState.EnteringPortal, lora.State);
    }
}
