/*
 * Drives one pushable block on the shared MapCreate grid, where cells holding 1 are free and 5
 * marks a block. Each frame, unless a move is under way, the block either falls down its column
 * through free cells or slides sideways through FlyMove or IdleMove when the player is beside it
 * and heading toward it. A move writes its destination into the map before the DOTween animation
 * starts, and Pos is updated only in the tween callbacks. Save and Re keep a position history for
 * undo.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlockMove : MapBase
{
    int tmpX;
    int tmpY;
    /// <summary>
    /// True from the start of a move until its last tween callback. While it is set, Update starts
    /// nothing, so the tmpX and tmpY fields that the callbacks read are not overwritten.
    /// </summary>
    private bool isMoving;
    bool nextMove;
    bool destroy;
    private float moveTimeOffset = 0.2f;
    private float flymoveTimeOffset = 0.085f;

    private Stack<int> lastX = new Stack<int>();
    private Stack<int> lastY = new Stack<int>();

    public bool IsMoving
    {
        get { return isMoving; }
        set { isMoving = value; }
    }

    public void Save()
    {
        lastX.Push(Pos.x);
        lastY.Push(Pos.y);
    }
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.3f);
        IsMoving = false;
    }
    /// <summary>
    /// Holds Update off for 0.3 seconds without animating. This gives a chained block or a
    /// destroyed HuangTu time to settle before this block acts again.
    /// </summary>
    public void SetDelay()
    {
        IsMoving = true;
        StartCoroutine(Delay());
    }
    void Update()
    {
        if (IsMoving)
        {
            return;
        }
        // Falling is checked first. Pos.x is the row and grows downward, bounded by ArrayY. For a
        // block at row 3 with rows 4 and 5 free and row 6 not, tmpX ends at 5 and the block drops
        // 2 × 2.1 = 4.2 units in 0.17 s.
        if (Pos.x + 1 < Data.GameData.ArrayY && SingletonMono<MapCreate>.instance.map[Pos.x + 1, Pos.y] == 1)
        {
            IsMoving = true;
            tmpX = Pos.x;
            while (tmpX + 1 < Data.GameData.ArrayY)
            {
                if (SingletonMono<MapCreate>.instance.map[tmpX + 1, Pos.y] != 1)
                {
                    break;
                }
                tmpX++;
            }
            // The landing cell is marked and the start cell freed before the tween runs, so other
            // objects already see the block at its destination.
            SingletonMono<MapCreate>.instance.map[tmpX, Pos.y] = 5;
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOMoveY(transform.position.y - (tmpX - Pos.x) * Data.GameData.OffsetY, (tmpX - Pos.x) * flymoveTimeOffset).OnComplete(() =>
            {
                IsMoving = false;
                Pos.x = tmpX;
            }).SetEase(Ease.Linear));
        }
        else if (Mathf.Abs(Pos.y - SingletonMono<PlayerMove>.instance.Y) == 1 && Mathf.Abs(Pos.x - SingletonMono<PlayerMove>.instance.X) == 0)
        {
            // Reached only when the player is in the same row and one column away. Flying is read
            // from curAction and walking from lastInputAction, and each case also requires the
            // block to sit on the side the player is heading toward.
            if (SingletonMono<PlayerMove>.instance.curAction == Data.PlayerActionType.FlyToLeft && Pos.y < SingletonMono<PlayerMove>.instance.Y)
            {
                FlyMove(-1);
                return;
            }
            else if (SingletonMono<PlayerMove>.instance.curAction == Data.PlayerActionType.FlyToRight && Pos.y > SingletonMono<PlayerMove>.instance.Y)
            {
                FlyMove(1);
                return;
            }
            else if (SingletonMono<PlayerMove>.instance.lastInputAction == Data.PlayerActionType.IdleToRight && Pos.y > SingletonMono<PlayerMove>.instance.Y)
            {
                IdleMove(1);
                return;
            }
            else if (SingletonMono<PlayerMove>.instance.lastInputAction == Data.PlayerActionType.IdleToLeft && Pos.y < SingletonMono<PlayerMove>.instance.Y)
            {
                IdleMove(-1);
                return;
            }
        }
    }
    public void IdleMove(int leftOrRight)
    {
        Sequence sequence = DOTween.Sequence();
        IsMoving = true;
        // The target column must lie within 0..ArrayX-1 and be free. Otherwise the else branch
        // clears the IsMoving flag set above and nothing moves.
        if (Pos.y + leftOrRight < Data.GameData.ArrayX && Pos.y + leftOrRight >= 0 && SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y + leftOrRight] == 1)
        {
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y + leftOrRight] = 5;

            sequence.Append(transform.DOMoveX(transform.position.x + leftOrRight * Data.GameData.OffsetX, moveTimeOffset).OnComplete(() =>
            {
                // Returns early, leaving IsMoving set and Pos unchanged, while the cell under Pos
                // is free.
                if (Pos.x + 1 < Data.GameData.ArrayY && SingletonMono<MapCreate>.instance.map[Pos.x + 1, Pos.y] == 1)
                {
                    return;
                }
                SingletonMono<PlayerMove>.instance.lastInputAction = Data.PlayerActionType.None;
                IsMoving = false;
                Pos.y += leftOrRight;
            }).SetEase(Ease.Linear));

            // 右边空
            if (Pos.x + 1 < Data.GameData.ArrayY && SingletonMono<MapCreate>.instance.map[Pos.x + 1, Pos.y] == 1)
            {
                // Queues a fall after the slide, since a Sequence plays its tweens in turn. This
                // second callback sets both coordinates and clears IsMoving, and the return skips
                // the hand-off to the player below.
                tmpX = Pos.x;
                while (tmpX + 1 < Data.GameData.ArrayY)
                {
                    if (SingletonMono<MapCreate>.instance.map[tmpX + 1, Pos.y] != 1)
                    {
                        break;
                    }
                    tmpX++;
                }
                SingletonMono<MapCreate>.instance.map[tmpX, Pos.y] = 5;
                SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y + leftOrRight] = 1;
                sequence.Append(transform.DOMoveY(transform.position.y - (tmpX - Pos.x) * Data.GameData.OffsetY, (tmpX - Pos.x) * flymoveTimeOffset).OnComplete(() =>
                {
                    SingletonMono<PlayerMove>.instance.lastInputAction = Data.PlayerActionType.None;
                    IsMoving = false;
                    Pos.x = tmpX;
                    Pos.y = Pos.y + leftOrRight;
                }).SetEase(Ease.Linear));
                return;
            }

            // Reached only for a plain sideways slide. If the player has no current action, it is
            // given the matching Idle action and PlayerMove.IdleMove is called with the same
            // direction.
            if (SingletonMono<PlayerMove>.instance.curAction == Data.PlayerActionType.None)
            {
                if (leftOrRight == 1)
                {
                    SingletonMono<PlayerMove>.instance.curAction = Data.PlayerActionType.IdleToRight;
                }
                else
                {
                    SingletonMono<PlayerMove>.instance.curAction = Data.PlayerActionType.IdleToLeft;
                }
                SingletonMono<PlayerMove>.instance.IdleMove(leftOrRight);
            }
        }
        else
        {
            IsMoving = false;
            return;
        }
    }
    /// <summary>
    /// Slides the block along its row until the next cell is not free, then works out how far it
    /// drops from there. Example: at row 2, column 3, moving right with columns 4 and 5 free and
    /// column 6 holding 5, tmpY becomes 5 and nextMove is set. If column 6 held 4 instead, destroy
    /// would be set.
    /// </summary>
    public void FlyMove(int leftOrRight)
    {
        Sequence sequence = DOTween.Sequence();
        tmpX = Pos.x;
        tmpY = Pos.y;
        IsMoving = true;
        nextMove = false;
        destroy = false;
        while (tmpY + leftOrRight < Data.GameData.ArrayX && tmpY + leftOrRight >= 0)
        {
            if (SingletonMono<MapCreate>.instance.map[Pos.x, tmpY + leftOrRight] != 1)
            {
                if (SingletonMono<MapCreate>.instance.map[Pos.x, tmpY + leftOrRight] == 5)
                {
                    nextMove = true;
                }
                else if (SingletonMono<MapCreate>.instance.map[Pos.x, tmpY + leftOrRight] == 4)
                {
                    destroy = true;
                }
                break;
            }
            tmpY += leftOrRight;
        }
        // 现在已经是y的顶端了，再计算x方向的情况
        while (tmpX + 1 < Data.GameData.ArrayY)
        {
            if (SingletonMono<MapCreate>.instance.map[tmpX + 1, tmpY] != 1)
            {
                break;
            }
            tmpX++;
        }
        // The block could not move at all. The push passes at once to the block beyond it, or the
        // HuangTu beyond it is destroyed and its cell freed, and SetDelay holds this block for 0.3
        // s.
        if (tmpY == Pos.y)
        {
            IsMoving = false;
            if (nextMove)
            {
                var curBlock = SingletonMono<MapCreate>.instance.GetBlock(Pos.x, tmpY + leftOrRight);
                if (curBlock != null)
                {
                    curBlock.FlyMove(leftOrRight);
                    SetDelay();
                }
            }
            if (destroy)
            {
                SingletonMono<MapCreate>.instance.DestroyHuangTu(Pos.x, tmpY + leftOrRight);
                SingletonMono<MapCreate>.instance.map[Pos.x, tmpY + leftOrRight] = 1;
                SetDelay();
            }
        }
        else
        {
            SingletonMono<MapCreate>.instance.map[tmpX, tmpY] = 5;
            SingletonMono<MapCreate>.instance.map[Pos.x, Pos.y] = 1;
            // The slide lasts |tmpY - Pos.y| × 0.085 s. Its callback finishes the move only when
            // no fall follows. It then chains to the next block or destroys the HuangTu past the
            // landing column in the starting row, which Pos.x still holds at this point.
            sequence.Append(transform.DOMoveX(transform.position.x + (tmpY - Pos.y) * Data.GameData.OffsetX, Mathf.Abs(tmpY - Pos.y) * flymoveTimeOffset).OnComplete(() =>
            {
                if (tmpX == Pos.x)
                {
                    IsMoving = false;
                    SingletonMono<PlayerMove>.instance.lastInputAction = Data.PlayerActionType.None;
                    Pos.y = tmpY;
                }
                if (nextMove)
                {
                    var curBlock = SingletonMono<MapCreate>.instance.GetBlock(Pos.x, tmpY + leftOrRight);
                    if (curBlock != null)
                    {
                        curBlock.FlyMove(leftOrRight);
                        SetDelay();
                    }
                }
                if (destroy)
                {
                    SingletonMono<MapCreate>.instance.DestroyHuangTu(Pos.x, tmpY + leftOrRight);
                    SingletonMono<MapCreate>.instance.map[Pos.x, tmpY + leftOrRight] = 1;
                    SetDelay();
                }
            }).SetEase(Ease.Linear));
            if (tmpX != Pos.x)
            {
                sequence.Append(transform.DOMoveY(transform.position.y - Mathf.Abs(tmpX - Pos.x) * Data.GameData.OffsetY, Mathf.Abs(tmpX - Pos.x) * flymoveTimeOffset).OnComplete(() =>
                {
                    IsMoving = false;
                    SingletonMono<PlayerMove>.instance.lastInputAction = Data.PlayerActionType.None;
                    Pos.x = tmpX;
                    Pos.y = tmpY;
                }).SetEase(Ease.Linear));
            }
        }
    }
    /// <summary>
    /// Undoes one step by discarding the newest saved position and snapping the block to the one
    /// before it, with no tween. The oldest entry is never popped. Save must have run before Re,
    /// since Pop would throw on an empty stack.
    /// </summary>
    public void Re()
    {
        if (lastX.Count == 1)
        {
            return;
        }
        IsMoving = true;
        int curX = lastX.Pop();
        int curY = lastY.Pop();
        int lastLastX = lastX.Peek();
        int lastLastY = lastY.Peek();
        Pos.x = lastLastX;
        Pos.y = lastLastY;
        // Grid to world: column 1, row 2 gives x = -15 + 1 × 2.1 = -12.9 and y = 15 - 2 × 2.1 =
        // 10.8.
        float x = Data.GameData.StartX + Pos.y * Data.GameData.OffsetX;
        float y = Data.GameData.StartY - Pos.x * Data.GameData.OffsetY;
        transform.position = new Vector3(x, y, 0);
        SingletonMono<MapCreate>.instance.map[lastLastX, lastLastY] = 5;
        SingletonMono<MapCreate>.instance.map[curX, curY] = 1;
    }
}
