/*
 * Marks the object found by name to survive scene loads.
 */
using System;
using UnityEngine;
public class OtherEx
{
    public static void DontDestroyOnLoad(string str)
    {
        UnityEngine.Object.DontDestroyOnLoad(GameObject.Find(str));
    }
}
