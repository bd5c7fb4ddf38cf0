// Stand-in for the Unity engine: UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Called by the frame loop like any script's Awake; UI subclasses extend it.</summary>
        protected virtual void Awake()
        {
        }
    }
}
