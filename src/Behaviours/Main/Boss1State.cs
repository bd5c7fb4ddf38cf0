namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Steps of the first boss's attack state machine, in the order they run. Boss1Manager
    /// compares them by order: every state before LaserAttack_Start lets the head keep wandering,
    /// and the orb and laser steps are checked as ranges.
    /// </summary>
    public enum Boss1State
    {
        Default,

        BulletAttack_Start,
        BulletAttack_FadeIn,
        BulletAttack_FadeOut,

        LaserAttack_Start,
        LaserAttack_OrbFadeIn,
        LaserAttack_OrbFadeOut,
        LaserAttack_LaserFadeIn,
        LaserAttack_AnimFadeIn,
        LaserAttack_LaserFadeOut,
        LaserAttack_AnimFadeOut,

        Hurt_Start,
        Hurt_Scream,
        Hurt_Rock,
        Hurt_End
    }
}
