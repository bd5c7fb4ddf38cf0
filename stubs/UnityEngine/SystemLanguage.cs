// Stand-in for the Unity engine: SystemLanguage, the languages the system can report.
namespace UnityEngine
{
    /// <summary>The languages the scripts name; the numbers are the ones the option files keep.</summary>
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Russian = 30,
        Spanish = 34,
        Unknown = 42,
    }
}
