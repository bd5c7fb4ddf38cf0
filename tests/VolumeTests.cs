/*
 * Checks that volume settings reach the audio system: a music volume sets its Fabric group's
 * level, and muting it zeroes the group without losing the stored level, while the master volume
 * writes decibels to the mixer.
 */
using Fabric;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Core;
using Priravia.Engine.Tools;
using Priravia.Engine.Volume;
using UnityEngine;
using Xunit;

// Volumes: each setting drives its Fabric group or the master mixer.
public class VolumeTests
{
    [Fact]
    public void MutedVolumeSilencesItsGroupAndKeepsItsLevel()
    {
        EngineLoop.Reset();
        // The Fabric object as the engine creates it.
        Layout.CreateGameObject(GameEngine.BASIC_PREFABS_DIR + "Fabric");
        GroupComponent music = FabricManager.Instance.transform.GetChildWithName("Music").GetComponent<GroupComponent>();
        MusicVolume volume = new MusicVolume { Volume = 40 };
        // A setting of 40 is expected to appear on the group as 0.4.
        Assert.Equal(0.4f, music.Volume, 3);
        volume.Active = false;
        Assert.Equal(0f, music.Volume);
        volume.Active = true;
        // Reactivating brings back 0.4, so muting keeps the level it had.
        Assert.Equal(0.4f, music.Volume, 3);
    }

    [Fact]
    public void MasterVolumeIsSetOnTheMixerInDecibels()
    {
        EngineLoop.Reset();
        Layout.CreateGameObject(GameEngine.BASIC_PREFABS_DIR + "CommonResources");
        MasterVolume volume = new MasterVolume { Volume = 10 };
        Assert.True(CommonResources.MasterMixer.GetFloat("MasterVolume", out float decibels));
        // A setting of 10 gives -20 dB, which is 20·log10(0.1).
        Assert.Equal(-20f, decibels, 3);
        volume.Volume = 0;
        CommonResources.MasterMixer.GetFloat("MasterVolume", out decibels);
        // Zero has no logarithm, so the mixer is expected to sit at -80 dB instead.
        Assert.Equal(-80f, decibels);
    }
}
