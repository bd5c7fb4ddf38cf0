using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Simple;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Core;
using Priravia.Engine.Options;
using Priravia.Engine.Platforms;
using Priravia.Engine.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

// The tests share static state (singletons, options): they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start as the host does it, for the tests that need the game booted: a fresh data folder,
/// the first scene with its GameEngineLoader, then frames until a layout is reached.
/// </summary>
public static class GameBoot
{
    public const float Step = 1f / 60f;

    /// <summary>The folder of the last boot: both GAME_DATA_DIR and GAME_INSTALL_DIR (where the
    /// Steam platform keeps its saves).</summary>
    public static string Folder { get; private set; }

    /// <summary>Boots into a fresh folder and runs until the layout is shown. Returns what the run
    /// printed, where an exception logged (one the frame loop swallowed too) fails the boot.</summary>
    public static string Boot(string layoutName = "MainMenu")
    {
        Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Folder);
        Environment.SetEnvironmentVariable("GAME_INSTALL_DIR", Folder);
        return Checked(Printed(() =>
        {
            ForgetGameStatics();
            EngineLoop.Reset("Loading");
            SceneManager.sceneLoaded += CreateSceneObjects;
            new GameObject("GameEngineLoader").AddComponent<GameEngineLoader>();
            RunUntil(layoutName);
        }));
    }

    /// <summary>A new run of the program on the same machine: the last run's save files are found by
    /// the next start, whose game statics are as a fresh process has them. Returns what both boots
    /// printed, where exceptions logged beyond those the game is expected to log fail the reboot.</summary>
    public static string Reboot(int exceptions = 0)
    {
        string saves = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath();
        Option<Lang>.CurrentValue = Lang.En;
        // Stage 2 (options, saves) runs once the first layout is left: the files are there by then.
        string log = Boot("Loading");
        string target = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath();
        Directory.CreateDirectory(target);
        foreach (string file in Directory.GetFiles(saves))
            File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
        return log + Checked(Printed(() => RunUntil("MainMenu")), exceptions);
    }

    private static string Checked(string log, int exceptions = 0)
    {
        Xunit.Assert.Equal(exceptions, Regex.Matches(log, "^Exception:", RegexOptions.Multiline).Count);
        return log;
    }

    /// <summary>Runs frames until the layout's scene is active and faded in, or maxSeconds have passed.</summary>
    public static void RunUntil(string layoutName, float maxSeconds = 30f)
    {
        EngineLoop.Run(maxSeconds, Step, () =>
            SceneManager.GetActiveScene().name == layoutName && LayoutFader.Instance != null && LayoutFader.Instance.IsLayoutVisible());
    }

    /// <summary>Runs the action and returns what it printed instead of printing it.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    // Scenes are not written: each scene gets the objects the layouts look up in it, the camera
    // (MainCamera, its CameraChild with the background fade and the shake) and the level's
    // CameraTarget; the studio splash, its logo. The camera wakes whole, as a scene object does.
    private static void CreateSceneObjects(Scene scene, LoadSceneMode mode)
    {
        new GameObject("CameraTarget").AddComponent<CameraTarget>().transform.localScale = new Vector3(53.333f, 30f, 1f);
        GameObject camera = new GameObject("MainCamera");
        camera.SetActive(false);
        GameObject child = new GameObject("CameraChild");
        child.transform.SetParent(camera.transform, false);
        child.AddComponent<Camera>();
        child.AddComponent<BackgroundColorFade>();
        child.AddComponent<CameraVariationInterference>();
        camera.AddComponent<Priravia.Behaviours.Move.MoveTo>();
        camera.AddComponent<MainCamera>();
        camera.SetActive(true);
        if (scene.name == nameof(Priravia.Layouts.Menus.DrabenorStudio))
            new GameObject("Logo").AddComponent<Animator>().gameObject.tag = "AnimatedSprite";
    }

    // As in a fresh run: stage 2 makes the game's manual singletons (options, progress, controls,
    // speedrun) anew, its registries of objects by key (camera targets, ...) start empty, and its
    // achievements locked until the platform finds them unlocked (the engine's Reset makes Steam's anew).
    private static void ForgetGameStatics()
    {
        foreach (Achievement achievement in ((IDictionary)typeof(Achievement).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Values)
            typeof(Achievement).GetProperty("Unlocked").SetValue(achievement, false);
        foreach (Type type in typeof(GameEngine).Assembly.GetTypes())
        {
            for (Type b = type.BaseType; b != null; b = b.BaseType)
            {
                if (!b.IsGenericType || b.ContainsGenericParameters) continue;
                Type definition = b.GetGenericTypeDefinition();
                if (definition == typeof(SimpleManualSingleton<>))
                {
                    b.GetProperty("Instance").SetValue(null, null);
                }
                else if (definition == typeof(MapedBehaviour<,>) || definition == typeof(MapedSingletonBehaviour<,>))
                {
                    ((IDictionary)b.GetField("instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                }
            }
        }
    }
}
