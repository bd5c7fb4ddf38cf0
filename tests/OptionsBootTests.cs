using System;
using System.Globalization;
using System.IO;
using InControl;
using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Control;
using Priravia.Engine.Options;
using Priravia.Engine.Platforms;
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Xunit;

// Options as the menus change them, saved, and read back by the next start (a damaged file too, kept aside).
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

        GameBoot.Reboot();
        Assert.Same(Lang.Fr, Option<Lang>.CurrentValue);
        Assert.Equal(30, OptionsData.Settings.MusicVolume.Volume);
        Assert.Equal(0.3f, FabricManager.Instance.transform.GetChildWithName("Music").GetComponent<GroupComponent>().Volume, 3);
    }

    [Fact]
    public void DamagedOptionsFileIsReplacedByFreshOptions()
    {
        GameBoot.Boot();
        File.WriteAllText(OptionsFile(), "damaged");

        // The game logs what it could not read, and goes on.
        Assert.Contains("Exception: System.Runtime.Serialization.SerializationException", GameBoot.Reboot(1));
        Assert.Equal(100, OptionsData.Settings.MusicVolume.Volume);
        Assert.NotEqual("damaged", File.ReadAllText(OptionsFile()));
        // The damaged file is kept beside the fresh one.
        Assert.Equal("damaged", File.ReadAllText(OptionsFile() + ".bak"));
    }

    private static string OptionsFile() => Path.Combine(SingletonBehaviour<Platform>.Instance.SaveDirectoryPath(), "Options.dat");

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
