using UnityEngine;

namespace Priravia.UI
{
    /// <summary>
    /// Animations of one object by name, as cached and used by the sprite controllers.
    /// </summary>
    public interface IAnimList
    {
        Sprite this[string name, bool selected] { get; }

        void Init();

        bool HasAnim(string animName);
    }
}
