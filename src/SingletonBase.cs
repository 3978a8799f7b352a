/*
 * Gives each type T one shared instance, created by reflection when SingletonBase<T> is first
 * initialized. T needs a public parameterless constructor, or that initialization fails.
 */
using System;

public abstract class SingletonBase<T>
{
    protected SingletonBase()
    {
    }

    /// <summary>
    /// Statics exist per generic instantiation, so each T keeps its own Name.
    /// </summary>
    private static string m_strName = string.Empty;

    //$CRT - c# reflection to create instance of T
    protected readonly static T ms_instance = Activator.CreateInstance<T>();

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

    public static T Instance
    {
        get
        {
            return ms_instance;
        }
    }
}
