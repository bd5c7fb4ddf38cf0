// Stand-in for the Unity engine: Sprite, an image asset (a blank placeholder here).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
