/*
 * Turns presses on the on-screen buttons into PlayerMove input flags and handles the restart
 * button. The left and right flags follow the pointer: they are set on press and cleared on
 * release or when the pointer leaves the button. The up-or-down button only ever sets its flag
 * here. Restart reports the current level as failed to Umeng and reloads the same stage.
 */
using UnityEngine;

public class UIFUNCTION : MonoBehaviour {

    public GameObject left;
    public GameObject right;
	public GameObject upOrDown;
    public GameObject re;

	// Use this for initialization
	void Start () {
        EventTriggerListener.Get(left).onDown = OnLeftMoveDown;
        EventTriggerListener.Get(left).onUp = OnLeftMoveUp;
        // Clearing the flag on exit stops movement when a finger slides off the button without
        // being released over it.
        EventTriggerListener.Get(left).onExit = OnLeftMoveExit;

        EventTriggerListener.Get(right).onDown = OnRightMoveDown;
        EventTriggerListener.Get(right).onUp = OnRightMoveUp;
        EventTriggerListener.Get(right).onExit = OnRightMoveExit;

        // This button has no up or exit handler, so nothing here sets keyDownUpOrDown back to
        // false.
        EventTriggerListener.Get(upOrDown).onDown = upOrDownMove;

        EventTriggerListener.Get(re).onClick = Re;
    }

    bool Check() {
        if(SingletonMono<PlayerMove>.instance.keyDownLeft || SingletonMono<PlayerMove>.instance.keyDownRight ||
           SingletonMono<PlayerMove>.instance.keyDownUpOrDown) {
            return true;
        } return false;
    }

    private void Re(GameObject go) {
        Umeng.GA.FailLevel("Level_" + Data.GameData.CurStage);
        // CurStage is left unchanged, so LoadGameScene reloads the stage being played and picks
        // its scene and orientation again.
        SingletonBase<SceneManagerEx>.Instance.LoadGameScene();
    }

    private void OnLeftMoveUp(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownLeft = false;
    }
    private void OnLeftMoveExit(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownLeft = false;
    }

    void SetFalse() {
        foreach(var t in SingletonMono<MapCreate>.instance.blocks) {
            t.IsMoving = false;
            SingletonMono<MapCreate>.instance.map[t.Pos.x, t.Pos.y] = 5;
        }
    }

    private void OnLeftMoveDown(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownLeft = true;
    }

    private void OnRightMoveUp(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownRight = false;
    }
    private void OnRightMoveExit(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownRight = false;
    }

    private void OnRightMoveDown(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownRight = true;
    }
	
	private void upOrDownMove(GameObject go) {
        SingletonMono<PlayerMove>.instance.keyDownUpOrDown = true;
    }
}
