using UnityEngine;

/// <summary>
/// A gate (map codes 7 and 8) joined to the switch of the same letter. Shut, its cell holds 7 and
/// nothing enters it; open, its cell holds 1.
/// </summary>
public class JiGuan : MapBase
{
    public void SetXY(int x, int y)
    {
        SetPos(x, y);
    }
    public void Close()
    {
        SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 7;
        GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite(Data.MapType.jiguanzhuan_001);
    }
    public void Open()
    {
        SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
        GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite(Data.MapType.jiguanzhuan_002);
    }
}
