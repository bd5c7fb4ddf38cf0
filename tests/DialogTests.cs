using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Main;
using Priravia.Engine.Core;
using Priravia.Engine.Dialogs;
using Priravia.Engine.Options;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The dialog box from its prefab, run by the engine's frames after a boot.</summary>
public class DialogTests : SceneTest
{
    [Fact]
    public void DialogShowsItsTranslatedTextAndClosesAfterItsTimeOrOnNextDialog()
    {
        Boot();
        Lang.CurrentValue = Lang.En;
        DialogText dialog = Layout.CreateDialogText();
        CanvasGroupFade group = dialog.GetComponentInChildren<CanvasGroupFade>();
        Text text = dialog.GetComponentInChildren<Text>();
        int closed = 0;

        dialog.StartCoroutine(CountClosings(dialog, () => closed++));
        float start = Time.time;
        dialog.NaratorSays("Level S 4-A1 D1", new DialogCoords(Vector2.zero), new DialogParams(true, null, 1f, 0.2f, 0.2f));
        Assert.Equal("Alone now, Kora goes deeper.", text.text);
        Run(1.1f);
        Assert.True(dialog.DisplayingMessage);
        Assert.Equal(1f, group.CurrentValue);
        Run(1f, () => closed > 0);
        Assert.InRange(Time.time - start, 1.4f, 1.6f);
        Assert.Equal(1, closed);
        Assert.True(dialog.HasFadeOut());
        Assert.False(group.gameObject.activeInHierarchy);

        dialog.NaratorSays("Level S 4-A1 D2", new DialogCoords(Vector2.zero));
        Assert.Equal("Down into the abyss of her wrath.", text.text);
        Run(0.2f);
        dialog.OnNextDialogPressed(); // during the fade-in: not taken
        Run(3f);
        Assert.True(dialog.DisplayingMessage);
        dialog.OnNextDialogPressed();
        Run(1f, () => closed > 1);
        Assert.Equal(2, closed);
        Assert.True(dialog.HasFadeOut());
    }

    [Fact]
    public void CrystalShowsOnlyOnLinesThatWaitForThePlayerAndEndsWithTheBox()
    {
        Boot();
        DialogText dialog = Layout.CreateDialogText();
        CanvasGroupFade group = dialog.GetComponentInChildren<CanvasGroupFade>();
        UiImageOpacityFade crystal = dialog.GetComponentInChildren<UiImageOpacityFade>();

        dialog.NaratorSays("Help!", new DialogCoords(Vector2.zero), new DialogParams(false, null, 0.5f));
        Assert.False(dialog.CrystalActive);
        Run(2f, () => !dialog.DisplayingMessage);
        Assert.Equal(0f, crystal.CurrentValue);

        dialog.NaratorSays("Help!", new DialogCoords(Vector2.zero), new DialogParams(false, null, -1f, 1f));
        Assert.True(dialog.CrystalActive);
        Run(0.5f);
        Assert.InRange(group.CurrentValue, 0.4f, 0.6f);
        Assert.Equal(0f, crystal.CurrentValue);
        Run(0.56f);
        Assert.Equal(1f, group.CurrentValue);
        Assert.Equal(1f, crystal.CurrentValue);
        dialog.OnNextDialogPressed();
        Run(0.6f);
        Assert.False(crystal.gameObject.activeInHierarchy);

        // A fade shorter than the crystal's own is lengthened for the box too.
        dialog.NaratorSays("Help!", new DialogCoords(Vector2.zero), new DialogParams(false, null, -1f, 0.1f));
        Run(0.12f);
        Assert.InRange(group.CurrentValue, 0.3f, 0.7f);
    }

    [Fact]
    public void BoxTakesItsPlaceAlignmentFontAndWidthFromItsCoords()
    {
        Boot();
        DialogText dialog = Layout.CreateDialogText();
        Text text = dialog.GetComponentInChildren<Text>();
        RectTransform rect = text.GetComponent<RectTransform>();
        ContentSizeFitter fitter = text.GetComponent<ContentSizeFitter>();
        Priravia.Behaviours.Simple.MainCamera.Instance.TheCamera.orthographicSize = 7.5f;

        dialog.CustomMessage("Help!", new DialogCoords(new Vector2(3f, 4f), 1.5f, 1f, new Vector2(10f, 1f), Color.black, null, 30), new DialogParams(false));
        Assert.Equal(new Vector3(3f, 4f, 0f), dialog.transform.position);
        Assert.Equal("Help!", text.text);
        Assert.Equal(Color.black, text.color);
        Assert.Equal(15, text.fontSize);
        Assert.Equal(new Vector2(1f, 1f), rect.pivot);
        Assert.Equal(TextAnchor.UpperCenter, text.alignment);
        Assert.Equal(ContentSizeFitter.FitMode.Unconstrained, fitter.horizontalFit);
        // Narrower than its 100 units, the text keeps its own width.
        Assert.Equal(text.preferredWidth, rect.sizeDelta.x);

        dialog.CustomMessage("Help!", new DialogCoords(Vector2.zero, 0.5f, 0.5f), new DialogParams(false));
        Assert.Equal(TextAnchor.MiddleCenter, text.alignment);
        Assert.Equal(ContentSizeFitter.FitMode.PreferredSize, fitter.horizontalFit);
        // A custom message stays until it is faded out by its owner.
        Run(2f);
        Assert.False(dialog.DisplayingMessage);
        Assert.Equal(1f, dialog.GetComponentInChildren<CanvasGroupFade>().CurrentValue);
    }

    [Fact]
    public void BouSpeaksAboveHimselfAwayFromTheCameraWithHisTalkSound()
    {
        Boot();
        DialogText dialog = Layout.CreateDialogText();
        RectTransform rect = dialog.GetComponentInChildren<Text>().GetComponent<RectTransform>();
        Vector3 cam = Priravia.Behaviours.Simple.MainCamera.Instance.transform.position;
        GameObject bou = Layout.CreateGameObject(GameEngine.BOU_PREFAB);
        bou.transform.position = cam + new Vector3(5f, 0f, 0f); // no frame: his variations have not moved him yet

        dialog.BouSaysAuto("Help!");
        Near(cam + new Vector3(5.625f, 2.5f, 0f), dialog.transform.position);
        Assert.Equal(1f, rect.pivot.x);
        Run(1f);
        dialog.OnNextDialogPressed();
        Run(1f);
        List<string> sounds = new List<string>();
        foreach (Fabric.PostedEvent posted in Fabric.EventManager.Instance.PostedEvents)
        {
            if (posted.Target == dialog.gameObject) sounds.Add(posted.EventName + " " + posted.Action);
        }
        Assert.Equal(new[] { "Sfx/Cutscene/BouTalk PlaySound", "Sfx/Cutscene/BouTalk StopSound", "Sfx/Cutscene/NextDialog PlaySound" }, sounds);

        bou.transform.position = cam + new Vector3(-5f, 0f, 0f);
        dialog.BouSaysAuto("Help!");
        Near(cam + new Vector3(-5.625f, 2.5f, 0f), dialog.transform.position);
        Assert.Equal(0f, rect.pivot.x);
        dialog.BouSaysAuto("Help!", true);
        Near(cam + new Vector3(-5f, 2.5f, 0f), dialog.transform.position);
        Assert.Equal(0.5f, rect.pivot.x);
    }

    private static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);

    private static IEnumerator<object> CountClosings(DialogText dialog, System.Action closed)
    {
        while (true)
        {
            yield return dialog.WaitUntilNextDialog();
            closed();
        }
    }
}
