namespace Priravia.Engine.Tools
{
    /// <summary>
    /// The project's physics layers by index, cast to int for GameObject.layer; ToString gives the
    /// layer name that LayerMask.GetMask expects, so each name must match the project's layer
    /// settings.
    /// </summary>
    public enum Layer
    {
        // Built-in layers keep their fixed indices.
        Default = 0,
        Water = 4,

        // User layers start at 8.
        Light = 8,
        Platforms = 9,
        HiddenPlatforms = 10,
        PlayersPlatforms = 11,
        Player1Platforms = 12,
        Player2Platforms = 13,
        EnemiesPlatforms = 14,
        StickyWalls = 15,
        Player1 = 16,
        Player2 = 17,
        Player1Collider = 18,
        Player2Collider = 19,
        PlayerTriggers = 20,
        PlayerBullets = 21,
        Enemies = 22,
        EnemyBullets = 23,
        DisabledEnemies = 24
    }
}
