/*
 * Forces landscape when the object wakes. LoadScene restarts at stage 1, which LoadGameScene sends
 * to the portrait scene 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartAll : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void LoadScene() {
        Data.GameData.CurStage = 1;
        SingletonBase<SceneManagerEx>.Instance.LoadGameScene();
    }
}
