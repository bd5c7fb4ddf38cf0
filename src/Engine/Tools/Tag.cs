namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Tag names given to the children of prefabs, so that a script can find a child by its role;
    /// each string must match a tag defined in the project.
    /// </summary>
    public class Tag
    {
        public const string AnimatedSprite = "AnimatedSprite";
        public const string ColliderChild = "ColliderChild";
        public const string LightChild = "LightChild";
        public const string ParticlesChild = "ParticlesChild";
        public const string RealLightChild = "RealLightChild";
        public const string PlantorchLight = "Plantorch Light";
        public const string PlayerCollider = "PlayerCollider";
        public const string TextChild = "TextChild";
    }
}
