/*
 * Represents a HuangTu tile on the MapCreate grid and adds itself to MapCreate.huangTus when it
 * starts. Each frame it is destroyed and its cell freed if the player, in the same row and one
 * column away, has flown toward it. Save and Re record and restore whether it is active, for undo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HuangTu : MapBase
{
    private Stack<bool> lastAct = new Stack<bool>();
    // Use this for initialization
    void Start()
    {
        SingletonMono<MapCreate>.instance.huangTus.Add(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (Mathf.Abs((Pos.y - SingletonMono<PlayerMove>.instance.Y)) == 1 && Mathf.Abs(Pos.x - SingletonMono<PlayerMove>.instance.X) == 0)
        {
            // Because && binds before ||, this reads as flying left with the tile on the left, or
            // flying right with the tile on the right.
            if (SingletonMono<PlayerMove>.instance.lastInputAction == Data.PlayerActionType.FlyToLeft && Pos.y < SingletonMono<PlayerMove>.instance.Y ||
                SingletonMono<PlayerMove>.instance.lastInputAction == Data.PlayerActionType.FlyToRight && Pos.y > SingletonMono<PlayerMove>.instance.Y)
            {
                SingletonMono<MapCreate>.instance.DestroyHuangTu(Pos.x, Pos.y);
                SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
            }
        }
    }
    public void Save()
    {
        lastAct.Push(gameObject.activeSelf);
    }
    public void Re()
    {
        if (lastAct.Count == 1)
        {
            return;
        }
        lastAct.Pop();
        gameObject.SetActive(lastAct.Peek());
        if (gameObject.activeSelf)
        {
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 4;
        }
        else
        {
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
        }
    }
    private void OnDisabled()
    {
        SingletonMono<MapCreate>.instance.huangTus.Remove(this);
    }
}
