using UnityEngine;

public abstract class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static string m_strName = string.Empty;

    protected static T m_Instance;

    public static string Name
    {
        get
        {
            return m_strName;
        }

        set
        {
            m_strName = value;
        }
    }

    /// <summary>
    /// Looked up again whenever it reads as null, a destroyed one included, so after a scene load
    /// it is the new scene's object.
    /// </summary>
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance;
        }
    }
}
