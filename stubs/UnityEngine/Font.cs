// Stand-in for the Unity engine: Font, a font asset (a blank placeholder here).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
