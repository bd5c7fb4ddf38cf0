using Priravia.Engine.Options;
using Priravia.Engine.Tools;
using Priravia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Options: texts translated through the language option, and the option rules the selectors use.
public class OptionsTests
{
    [Fact]
    public void TranslatedTextFollowsTheLanguage()
    {
        EngineLoop.Reset();
        Option<Lang>.CurrentValue = Lang.En;
        Text text = new GameObject("Text").AddComponent<Text>();
        new TextController(text, new TextExpression("Tips.PressToSkip", true,
            new[] { new TextParameter("[Space]", false), new TextParameter("Unassigned") }));
        Assert.Equal("Tips.PressToSkip [Space] Unassigned", text.text);
        try
        {
            Option<Lang>.CurrentValue = Lang.Fr;
            Assert.Equal("Tips.PressToSkip [Space] Non assigné", text.text);
        }
        finally
        {
            Option<Lang>.CurrentValue = Lang.En;
        }
    }

    [Fact]
    public void MissingTranslationShowsItsKey()
    {
        Option<Lang>.CurrentValue = Lang.En;
        Assert.Equal("MISSING[No.Such.Key]", new TextExpression("No.Such.Key").ToString());
    }

    [Fact]
    public void SelectionWrapsAroundAndAnUnknownIndexFallsBackToTheFirst()
    {
        Option<LevelMenu>.CurrentValue = LevelMenu.TopLeft;
        Option<LevelMenu>.SelectPrevious();
        Assert.Same(LevelMenu.BottomRight, Option<LevelMenu>.CurrentValue);
        Option<LevelMenu>.SelectNext();
        Assert.Same(LevelMenu.TopLeft, Option<LevelMenu>.CurrentValue);
        Option<LevelMenu>.Set(LevelMenu.BottomLeft.Index);
        Option<LevelMenu>.Set(99);
        Assert.Same(LevelMenu.TopLeft, Option<LevelMenu>.CurrentValue);
    }
}
