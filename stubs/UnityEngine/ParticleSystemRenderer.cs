// Stand-in for the Unity engine: ParticleSystemRenderer, the renderer of a particle system (keeps its material).
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
