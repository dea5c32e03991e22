using UnityEngine;

/// <summary>
/// One scene-wide instance of T: the first to wake (or the first found when asked for) is kept,
/// later ones go through DuplicateManager. Asking for a missing instance creates one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found == null)
                {
                    // AddComponent runs Awake, which normally registers the new instance.
                    found = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                if (m_instance == null)
                {
                    m_instance = found;
                    found.Init();
                }
            }
            return m_instance;
        }
    }

    /// <summary>
    /// True when an instance is registered or present in the scene; never creates one.
    /// </summary>
    public static bool CheckInstanceExist()
    {
        return m_instance != null || FindObjectOfType<T>() != null;
    }

    protected virtual void Awake()
    {
        if (m_instance == null)
        {
            m_instance = (T)this;
            Init();
        }
        else if (m_instance != this)
        {
            DuplicateManager();
        }
    }

    /// <summary>
    /// Runs once, when this object becomes the instance.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Called on a second instance; by default the newcomer removes itself.
    /// </summary>
    public virtual void DuplicateManager()
    {
        if (m_instance.gameObject != gameObject)
            Destroy(gameObject);
        else
            Destroy(this);
    }

    protected void DestroySingleton()
    {
        if (m_instance == this)
            m_instance = null;
        Destroy(gameObject);
    }
}
