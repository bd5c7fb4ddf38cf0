using System;
using System.IO;
using System.Runtime.Serialization;
using Fabric;
using Priravia.Engine;
using Priravia.Engine.Platforms;
using Priravia.Engine.Save;
using Priravia.Engine.Volume;
using UnityEngine;
using Xunit;

// Saves: a container beside the options' one (it keeps a volume as OptionsContainer does), written
// and read through Saveable in the platform's save folder.
public class SaveTests
{
    [Serializable]
    public class VolumesContainer : SaveDataContainer
    {
        public VolumesContainer() { Music = new MusicVolume(); }
        protected VolumesContainer(SerializationInfo info, StreamingContext context) { Music = info.TryGetValueOrNew<MusicVolume>("Music"); }
        public MusicVolume Music { get; private set; }
        public override void GetObjectData(SerializationInfo info, StreamingContext context) { info.SetValue("Music", Music); }
    }

    public class VolumesData : Saveable<VolumesData, VolumesContainer>
    {
        public VolumesData() : base("Volumes") { }
        public MusicVolume Music { get { return Container.Music; } }
    }

    // A fresh save folder, the editor's platform (Steam's save folder needs the engine), the music group.
    private static GroupComponent Start()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Platform.Init<EditorPlatform>();
        return VolumeTests.FabricGroup("Music");
    }

    [Fact]
    public void SavedSettingIsLoadedBackAndAppliedByANewInstance()
    {
        GroupComponent music = Start();
        VolumesData first = new VolumesData();
        // No file yet: a fresh container is written at once.
        Assert.True(File.Exists(Application.persistentDataPath + "/Volumes.dat"));
        first.Music.Volume = 25;
        first.Save();
        music.Volume = 1f;
        Assert.Equal(25, new VolumesData().Music.Volume);
        Assert.Equal(0.25f, music.Volume, 3);
    }

    [Fact]
    public void DamagedSaveIsReplacedByAFreshOne()
    {
        Start();
        string file = Application.persistentDataPath + "/Volumes.dat";
        File.WriteAllText(file, "damaged");
        Assert.Equal(100, new VolumesData().Music.Volume);
        Assert.NotEqual("damaged", File.ReadAllText(file));
    }
}
