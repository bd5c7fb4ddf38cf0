namespace Priravia.Engine.Tools
{
    /// <summary>
    /// A value that carries its own dictionary key, as used by TransformIntoDictionary.
    /// </summary>
    public interface IDictionaryValue<T>
    {
        T GetKey();
    }
}
