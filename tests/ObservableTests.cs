using Priravia.UI;
using Xunit;

// UI: the observable state (a button's selection) that the texts and images follow.
public class ObservableTests
{
    [Fact]
    public void ListenersHearOnlyARealChange()
    {
        int calls = 0;
        Observable<bool> selected = new ObservableBool(false).Register(() => calls++);
        selected.Value = false;
        Assert.Equal(0, calls);
        selected.Value = true;
        Assert.Equal(1, calls);
        Assert.True(selected);
    }
}
