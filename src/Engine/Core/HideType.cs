namespace Priravia.Engine.Core
{
    /// <summary>
    /// How a HideIf attribute hides its field when the condition holds: Disable keeps the field
    /// shown in the inspector but greyed out.
    /// </summary>
    public enum HideType
    {
        Disable
    }
}
