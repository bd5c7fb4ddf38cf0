// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
