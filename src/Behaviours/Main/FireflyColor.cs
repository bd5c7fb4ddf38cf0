namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Colour shared by firefly walls and lanterns.
    /// </summary>
    public enum FireflyColor
    {
        Blue,
        Red
    }
}
