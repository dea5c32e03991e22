using UnityEngine;

namespace GameSparksModules
{
    /// <summary>
    /// Base of the module's scene singletons. The instance is found on first use and kept, so it stays reachable after
    /// its object is deactivated (PopUpMessage hides itself in Awake).
    /// </summary>
    public abstract class AMonoBehaviourSingleton<T> : MonoBehaviour where T : AMonoBehaviourSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
