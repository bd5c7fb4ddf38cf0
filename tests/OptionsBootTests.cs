using System;
using System.Globalization;
using System.IO;
using InControl;
using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Core;
using Priravia.Engine.Options;
using Priravia.Engine.Platforms;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

// Options as the menus change them, saved, and read back by the next start.
public class OptionsBootTests : IDisposable
{
    [Fact]
    public void ChangedOptionsAreSavedAndAppliedOnTheNextBoot()
    {
        GameBoot.Boot();
        // As the language and volume selectors do, then the options menu closing.
        Option<Lang>.SelectNext();
        Assert.Contains(" ou ", ControlManager.Instance.GetJumpBindings());
        OptionsData.Settings.MusicVolume.Volume = 30;
        OptionsData.Instance.SetChanged();
        OptionsData.Instance.SaveIfNeeded();

        Reboot.Run();
        Assert.Same(Lang.Fr, Option<Lang>.CurrentValue);
        Assert.Equal(30, OptionsData.Settings.MusicVolume.Volume);
        Assert.Equal(0.3f, FabricManager.Instance.transform.GetChildWithName("Music").GetComponent<GroupComponent>().Volume, 3);
    }

    [Fact]
    public void FirstRunOnAFrenchSystemIsInFrenchWithAzertyKeys()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try
        {
            GameBoot.Boot();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        Assert.Same(Lang.Fr, Option<Lang>.CurrentValue);
        Assert.Equal(new KeyBindingSource(Key.Q), ControlManager.Instance.KeyboardActions.Left.UnfilteredBindings[1]);
    }

    public void Dispose() => Option<Lang>.CurrentValue = Lang.En;
}

/// <summary>A new run of the program on the same machine: the last run's save files are found by
/// the next start, whose game statics are as a fresh process has them.</summary>
internal static class Reboot
{
    public static void Run()
    {
        string saves = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath();
        Option<Lang>.CurrentValue = Lang.En;
        // Stage 2 (options, saves) runs once the first layout is left: the files are there by then.
        GameBoot.Boot("Loading");
        string target = SingletonBehaviour<Platform>.Instance.SaveDirectoryPath();
        Directory.CreateDirectory(target);
        foreach (string file in Directory.GetFiles(saves))
            File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
        TextWriter console = Console.Out;
        Console.SetOut(TextWriter.Null);
        GameBoot.RunUntil("MainMenu");
        Console.SetOut(console);
    }
}
