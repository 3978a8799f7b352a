/*
 * Finds a descendant by name, checking direct children first and then searching each child
 * depth-first in order.
 */
using UnityEngine;
public static class TransformEx
{
    public static Transform FindEx(this Transform t, string name)
    {
        Transform obj = t.Find(name);
        if (obj != null)
        {
            return obj;
        }
        foreach (Transform transform in t)
        {
            obj = FindEx(transform, name);
            if (obj != null)
            {
                return obj;
            }
        }
        return null;
    }
}
