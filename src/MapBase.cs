/*
 * Gives map objects an integer grid position. Pos returns the live V2I so callers can change it in
 * place, while SetPos copies the values and never keeps the passed object.
 */
using UnityEngine;

public class V2I
{
    public int x;
    public int y;
}
public abstract class MapBase : MonoBehaviour
{
    private V2I pos = new V2I();
    public V2I Pos { get { return pos; } }

    public void SetPos(V2I p)
    {
        pos.x = p.x;
        pos.y = p.y;
    }
    public void SetPos(int x, int y)
    {
        pos.x = x;
        pos.y = y;
    }
    public bool CheckPos(V2I p)
    {
        return p.x == pos.x && p.y == pos.y;
    }
    public bool CheckPos(int x, int y)
    {
        return x == pos.x && pos.y == y;
    }
}
