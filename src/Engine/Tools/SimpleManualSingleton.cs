/*
 * Instance stays null until Init is called. Repeated Init calls keep the first instance. The
 * self-referencing constraint types Instance as the derived class.
 */
namespace Priravia.Engine.Tools
{
    /// <summary>
    /// Manual initialisation singleton class.
    /// </summary>
    public class SimpleManualSingleton<T> where T : SimpleManualSingleton<T>, new()
    {
        public static T Instance { get; private set; }

        public static void Init()
        {
            if(Instance == null)
                Instance = new T();
        }
    }
}
