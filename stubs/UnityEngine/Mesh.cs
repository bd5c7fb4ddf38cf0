// Stand-in for the Unity engine: Mesh, a geometry asset (a blank placeholder here).
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
