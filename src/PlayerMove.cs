/*
 * Drives a grid-based player that walks, flies and falls on the level map, where a map value of 1
 * is a free cell and 11 is the player's cell. Each frame, Update turns a held key or a set flag
 * into curAction and dispatches it to IdleMove, FlyMove or FlyOrIdle. Those methods check the map,
 * queue DOTween moves and, in tween callbacks, update the map, the x/y indices, the state and the
 * sprite. While curAction is not None, Update ignores input, so every move path must set it back
 * to None when it finishes or is refused. Save pushes snapshots onto parallel stacks, and Re pops
 * them to undo one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Other classes reach this object through PlayerMove.instance; StageComplete uses it to stop and
/// move the player.
/// </summary>
public class PlayerMove : SingletonMono<PlayerMove>
{
    /// <summary>
    /// Current movement mode; the Do* key methods pick an action from it, and only Idle and Fly
    /// produce one.
    /// </summary>
    public Data.PlayerStateType curState;
    public Data.PlayerStateType CurState
    {
        get { return curState; }
        set { curState = value; }
    }
    /// <summary>
    /// The action in progress; any value but None makes Update skip input until a move path resets
    /// it.
    /// </summary>
    public Data.PlayerActionType curAction = Data.PlayerActionType.None;
    public Data.PlayerActionType lastInputAction = Data.PlayerActionType.None;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Row index, the first index into MapCreate.instance.map and bounded by ArrayY; larger rows
    /// sit lower on screen, since Re places the player at StartY - x * OffsetY.
    /// </summary>
    public int x;
    public int X
    {
        get { return x; }
    }
    /// <summary>
    /// Column index, the second map index and bounded by ArrayX; the world x is StartX + y *
    /// OffsetX.
    /// </summary>
    public int y;
    public int Y
    {
        get { return y; }
    }
    /// <summary>
    /// Tween duration in seconds for one grid cell; multi-cell moves multiply it by the cell count.
    /// </summary>
    public float moveTimeOffset = 0.01f;
    /// <summary>
    /// Parallel undo stacks that Save always pushes together and Re pops together, so their counts
    /// stay equal.
    /// </summary>
    Stack<int> lastX = new Stack<int>();
    Stack<int> lastY = new Stack<int>();
    Stack<Data.PlayerStateType> lastState = new Stack<Data.PlayerStateType>();
    Stack<Quaternion> lastRot = new Stack<Quaternion>();
    void Start()
    {
        // Caps the frame rate at 30 and initialises DOTween, with recycling and safe mode on,
        // before any tween is built.
        Application.targetFrameRate = 30;
        DOTween.Init(true,true);
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    /// <summary>
    /// Euler angles that turn the sprite 180 degrees about Y, mirroring it.
    /// </summary>
    Vector3 right = new Vector3(0, 180, 0);
    /// <summary>
    /// -1 restores the unrotated facing; any other value, as callers pass 1, applies the mirrored
    /// one.
    /// </summary>
    public void IdentifyRot(int leftOrRight)
    {
        if (leftOrRight == -1)
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            transform.rotation = Quaternion.Euler(right);
        }
    }
    /// <summary>
    /// Records the grid cell, state and rotation as one undo snapshot; Re treats the top snapshot
    /// as the current one.
    /// </summary>
    public void Save()
    {
        lastX.Push(x);
        lastY.Push(y);
        lastState.Push(curState);
        lastRot.Push(transform.rotation);

    }
    /// <summary>
    /// Moves vertically: -1 rises into Fly and plays the jump sound, while 1 drops into Idle. It
    /// moves two cells when the next two rows are free, one cell when only the next is, and
    /// otherwise only clears curAction.
    /// </summary>
    public void FlyOrIdle(int flyOrIdle)
    {
        if (flyOrIdle == -1)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audios/jump"));
        }


        Sequence mySequence = DOTween.Sequence();
        // Row bounds check; for example, x = 0 with flyOrIdle -1 gives -1, so the move is refused.
        if (x + flyOrIdle < Data.GameData.ArrayY && x + flyOrIdle >= 0)
        {
            if (MapCreate.instance.map[x + flyOrIdle, y] == 1)
            {
                // Two free cells: travel 2 * OffsetY over 2 * moveTimeOffset. Example: x = 5,
                // flyOrIdle -1, rows 4 and 3 free, so the player ends at x = 3 in Fly.
                if (x + flyOrIdle * 2 < Data.GameData.ArrayY && x + flyOrIdle * 2 >= 0 && MapCreate.instance.map[x + flyOrIdle * 2, y] == 1)
                {
                    spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role_01);
                    // Screen y falls as x grows, so subtracting flyOrIdle * OffsetY goes up for -1
                    // and down for 1.
                    mySequence.Append(transform.DOMoveY(transform.position.y - flyOrIdle * 2 * Data.GameData.OffsetY, moveTimeOffset * 2).OnComplete(() =>
                    {
                        curAction = Data.PlayerActionType.None;
                        if (flyOrIdle == 1)
                        {
                            CurState = Data.PlayerStateType.Idle;
                        }
                        else
                        {
                            CurState = Data.PlayerStateType.Fly;
                        }
                        spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
                        // The map and x change only on completion, so the old row stays marked as
                        // the player's cell during the tween.
                        MapCreate.instance.map[x + flyOrIdle * 2, y] = 11;
                        MapCreate.instance.map[x, y] = 1;
                        x = x + flyOrIdle * 2;
                    }).SetEase(Ease.Linear));
                }
                else
                {
                    spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role_01);
                    mySequence.Append(transform.DOMoveY(transform.position.y - flyOrIdle * Data.GameData.OffsetY, moveTimeOffset).OnComplete(() =>
                    {
                        curAction = Data.PlayerActionType.None;
                        if (flyOrIdle == 1)
                        {
                            CurState = Data.PlayerStateType.Idle;
                        }
                        else
                        {
                            CurState = Data.PlayerStateType.Fly;
                        }
                        spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
                        MapCreate.instance.map[x + flyOrIdle, y] = 11;
                        MapCreate.instance.map[x, y] = 1;
                        x = x + flyOrIdle;
                    }).SetEase(Ease.Linear));
                }
            }
            else
            {
                // The next row is not free, so the action ends without moving and Update accepts
                // input again.
                curAction = Data.PlayerActionType.None;
            }

        }
        else
        {
            curAction = Data.PlayerActionType.None;
        }



    }
    /// <summary>
    /// Target row and column planned by IdleMove and FlyMove and read again by their tween
    /// callbacks when those run.
    /// </summary>
    int tmpX = 0;
    int tmpY = 0;
    /// <summary>
    /// 在地面移动
    /// </summary>
    public void IdleMove(int leftOrRight)
    {
        Sequence mySequence = DOTween.Sequence();
        // The sprite turns toward the walk direction even if the step is then refused.
        IdentifyRot(leftOrRight);
        if (y + leftOrRight >= 0 && y + leftOrRight < Data.GameData.ArrayX)
        {
            // Unlike the vertical moves, the map is rewritten before the tween starts, while x and
            // y still hold the old cell.
            if (MapCreate.instance.map[x, y + leftOrRight] == 1)
            {
                spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
                
                MapCreate.instance.map[x, y + leftOrRight] = 11;
                MapCreate.instance.map[x, y] = 1;

                // On arrival, y advances. If the player is on the bottom row or the cell below is
                // not free, the walk ends; otherwise curAction stays set for the fall appended
                // below.
                mySequence.Append(transform.DOMoveX(transform.position.x + leftOrRight * Data.GameData.OffsetX, moveTimeOffset).OnComplete(() =>
                {                    
                    y = y + leftOrRight;
                    if (x + 1 >= Data.GameData.ArrayY || x + 1 < Data.GameData.ArrayY &&  MapCreate.instance.map[x + 1, y] != 1)
                    {
                        curAction = Data.PlayerActionType.None;
                        lastInputAction = Data.PlayerActionType.None;
                    }
                }).SetEase(Ease.Linear));
                // A free cell under the destination starts a scan down that column to the last
                // free row. Example: x = 2, rows 3 and 4 free, row 5 blocked gives tmpX = 4, a
                // fall of two cells over 2 * moveTimeOffset.
                if (x + 1 < Data.GameData.ArrayY && MapCreate.instance.map[x + 1, y + leftOrRight] == 1)
                {
                    tmpX = x;
                    while (true)
                    {
                        if (tmpX + 1 >= Data.GameData.ArrayY) break;
                        if (MapCreate.instance.map[tmpX + 1, y + leftOrRight] != 1)
                        {
                            break;
                        }
                        tmpX++;
                    }
                    if (tmpX != x)
                    {
                        lastInputAction = Data.PlayerActionType.None;
                        spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role_01);
                        // This is appended after the walk, so its callback runs with y already
                        // holding the new column, which its map writes rely on.
                        mySequence.Append(transform.DOMoveY(transform.position.y - (tmpX - x) * Data.GameData.OffsetY, (tmpX - x) * moveTimeOffset).OnComplete(() =>
                        {
                            MapCreate.instance.map[tmpX, y] = 11;
                            MapCreate.instance.map[x, y] = 1;
                            curAction = Data.PlayerActionType.None;
                            CurState = Data.PlayerStateType.Idle;
                            spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
                            x = tmpX;
                        }).SetEase(Ease.Linear));
                    }
                }
                
            }
            else
            {               
                // The target cell is not free, or it is outside the columns below, so the action
                // ends at once.
                curAction = Data.PlayerActionType.None;
            }
        }
        else
        {            
            curAction = Data.PlayerActionType.None;
        }


    }
    /// <summary>
    /// 飞行移动
    /// </summary>
    public void FlyMove(int leftOrRight)
    {
        // Flies along the current row while cells stay free, then drops down the reached column to
        // its lowest free row and always ends Idle. Example: y = 4, leftOrRight 1, columns 5 and 6
        // free, column 7 blocked gives tmpY = 6.
        Camera.main.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audios/fly"));
        IdentifyRot(leftOrRight);
        tmpX = x;
        tmpY = y;
        while (true)
        {
            if (tmpY + leftOrRight < 0 || tmpY + leftOrRight >= Data.GameData.ArrayX) break;
            if (MapCreate.instance.map[x, tmpY + leftOrRight] != 1)
            {
                break;
            }
            else
            {
                tmpY = tmpY + leftOrRight;
            }
        }
        // The drop scan starts at row x in column tmpY; if the cell beneath is not free, tmpX
        // stays x and nothing falls.
        while (true)
        {
            if (tmpX + 1 >= Data.GameData.ArrayY) break;
            if (MapCreate.instance.map[tmpX + 1, tmpY] != 1)
            {
                break;
            }
            else
            {
                tmpX++;
            }
        }
        //Flying在这里
        spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role_02);
        Sequence mySequence = DOTween.Sequence();
        // (tmpY - y) has the sign of leftOrRight, so multiplying by it keeps the duration
        // positive. Example: leftOrRight -1 and tmpY - y = -3 give 3 * moveTimeOffset. An
        // immediately blocked row gives a zero-length move.
        mySequence.Append(transform.DOMoveX(transform.position.x + (tmpY - y) * Data.GameData.OffsetX, leftOrRight * (tmpY - y) * moveTimeOffset).OnComplete(() =>
        {
            MapCreate.instance.map[x, y] = 1;
            MapCreate.instance.map[x, tmpY] = 11;
            y = tmpY;
        }).SetEase(Ease.Linear));
        // The drop follows after a 0.1 s delay, and its callbacks see y already set to tmpY by the
        // horizontal callback.
        mySequence.Append(transform.DOMoveY(transform.position.y - (tmpX - x) * Data.GameData.OffsetY, (tmpX - x) * moveTimeOffset).OnComplete(() =>
        {
            lastInputAction = Data.PlayerActionType.None;
            curAction = Data.PlayerActionType.None;
            CurState = Data.PlayerStateType.Idle;
            spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
            MapCreate.instance.map[x, y] = 1;
            MapCreate.instance.map[tmpX, tmpY] = 11;
            x = tmpX;
        }).OnStart(() =>
        {
            // When the drop starts, curAction becomes FlyToIdle, which keeps input blocked; with
            // no rows to fall, the Idle state and sprite are settled here.
            curAction = Data.PlayerActionType.FlyToIdle;
            spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role_01);
            if (tmpX == x)
            {
                lastInputAction = Data.PlayerActionType.None;
                curAction = Data.PlayerActionType.None;
                CurState = Data.PlayerStateType.Idle;
                spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
            }
        }).SetEase(Ease.Linear).SetDelay(0.1f));

    }
    /// <summary>
    /// True whenever curAction is not None, which tells Update to skip input while a move runs.
    /// </summary>
    private bool CheckInput()
    {
        if (curAction != Data.PlayerActionType.None || curAction == Data.PlayerActionType.Invalid)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Flags that let other code request moves as if keys were held. Only keyDownUpOrDown is
    /// cleared here, after one use; the side flags stay set until something sets them false.
    /// </summary>
    public bool keyDownLeft = false;
    public bool keyDownRight = false;
    public bool keyDownUpOrDown = false;
    void Update()
    {
        if (CheckInput()) 
        {                                  
            return;
        }
        // Keys are tried in the order W, A, D. GetKey stays true while a key is held, so holding
        // it repeats the move each time the previous move frees input.
        if (Input.GetKey(KeyCode.W) || keyDownUpOrDown)
        {
            DoKeyDownUpOrDown();

            keyDownUpOrDown = false;
        }
        else if (Input.GetKey(KeyCode.A) || keyDownLeft)
        {
            DoKeyDownLeft();
        }
        else if (Input.GetKey(KeyCode.D) || keyDownRight)
        {
            DoKeyDownRight();
        }
        lastInputAction = curAction;

        // Dispatches the chosen action once; it stays set, blocking input, until the move resets
        // it. With no key pressed, curAction is None and nothing runs.
        switch (curAction)
        {
            case Data.PlayerActionType.IdleToFly:
                FlyOrIdle(-1);
                break;
            case Data.PlayerActionType.FlyToIdle:
                FlyOrIdle(1);
                break;
            case Data.PlayerActionType.IdleToLeft:
                IdleMove(-1);
                break;
            case Data.PlayerActionType.IdleToRight:
                IdleMove(1);
                break;
            case Data.PlayerActionType.FlyToLeft:
                FlyMove(-1);
                break;
            case Data.PlayerActionType.FlyToRight:
                FlyMove(1);
                break;
        }
    }

    /// <summary>
    /// Maps the side key to a walk or fly action by state; any other state leaves curAction
    /// unchanged.
    /// </summary>
    public void DoKeyDownLeft()
    {
        if (CurState == Data.PlayerStateType.Idle)
        {
            curAction = Data.PlayerActionType.IdleToLeft;
        }
        else if (CurState == Data.PlayerStateType.Fly)
        {
            curAction = Data.PlayerActionType.FlyToLeft;
        }
    }
    public void DoKeyDownRight()
    {
        if (CurState == Data.PlayerStateType.Idle)
        {
            curAction = Data.PlayerActionType.IdleToRight;
        }
        else if (CurState == Data.PlayerStateType.Fly)
        {
            curAction = Data.PlayerActionType.FlyToRight;
        }
    }
    /// <summary>
    /// W toggles the mode: Idle rises toward Fly, and Fly drops toward Idle.
    /// </summary>
    public void DoKeyDownUpOrDown()
    {
        if (CurState == Data.PlayerStateType.Idle)
        {
            curAction = Data.PlayerActionType.IdleToFly;
        }
        else if (CurState == Data.PlayerStateType.Fly)
        {
            curAction = Data.PlayerActionType.FlyToIdle;
        }
    }

    /// <summary>
    /// Undoes one step by popping the current snapshot and peeking the one beneath to restore it.
    /// With a single snapshot, it returns without change.
    /// </summary>
    public void Re()
    {
        if (lastX.Count == 1) return;
        lastInputAction = Data.PlayerActionType.None;
        curAction = Data.PlayerActionType.None;
        lastState.Pop();
        CurState = lastState.Peek();
        lastRot.Pop();
        transform.rotation = lastRot.Peek();
        int curX = lastX.Pop();
        int curY = lastY.Pop();
        int lastLastX = lastX.Peek();
        int lastLastY = lastY.Peek();
        // The grid indices are restored first because the world position below is recomputed from
        // them.
        SetXY(lastLastX, lastLastY);
        float targetX = Data.GameData.StartX + y * Data.GameData.OffsetX;
        float targetY = Data.GameData.StartY - x * Data.GameData.OffsetY;
        transform.position = new Vector3(targetX, targetY, 0);
        // Swaps the values of the current and restored cells, carrying the player's marker back.
        int temp = MapCreate.instance.map[curX, curY];
        MapCreate.instance.map[curX, curY] = MapCreate.instance.map[lastLastX, lastLastY];
        MapCreate.instance.map[lastLastX, lastLastY] = temp;
    }
    /// <summary>
    /// KillAll(false) kills every running tween without completing it, so pending OnComplete
    /// callbacks and their map and index updates do not run.
    /// </summary>
    public void StopMove()
    {
        DOTween.KillAll(false);
        Sequence mySeq = DOTween.Sequence();
        mySeq.Kill(false);
        spriteRenderer.sprite = ResManager.Instance.GetSprite(Data.MapType.role);
    }
    public void SetXY(int xx, int yy)
    {
        x = xx;
        y = yy;
    }
    /// <summary>
    /// Stops the camera audio, plays the death clip and disables this component so Update no longer
    /// reads input. DieLoad then reloads the game scene after 0.5 s.
    /// </summary>
    public void Die()
    {
        Camera.main.GetComponent<AudioSource>().Stop();
        Camera.main.GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load("Audios/bossdead"));
        this.enabled = false;
        Invoke("DieLoad", 0.5f);
    }
   
    void DieLoad()
    {        
        SceneManagerEx.Instance.LoadGameScene();
    }
}
