/*
 * Extension that returns the object's existing component of type T, adding one only when none is
 * found.
 */
using UnityEngine;

public static class GameObjectEx
{
    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
