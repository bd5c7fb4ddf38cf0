/*
 * Text component subclass whose Awake only runs the base Text setup.
 */
namespace Priravia.UI
{
    using UnityEngine.UI;

    public class Touchable : Text
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
