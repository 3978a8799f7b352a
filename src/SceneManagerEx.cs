/*
 * Loads the scene for Data.GameData.CurStage and reports the level start to Umeng. Stages listed
 * in stageX get scene 1 in landscape and all other stages get scene 2 in portrait, so stage 6
 * loads scene 1 and stage 7 loads scene 2.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerEx : SingletonBase<SceneManagerEx> {

    List<int> stageX;
    
    public SceneManagerEx(){
        stageX = new List<int>() { 3, 6, 8, 10, 12, 15, 18, 20, 22, 25};
    }
    /// <summary>
    /// 游戏场景
    /// </summary>
    public void LoadGameScene() {
        if(stageX.Contains(Data.GameData.CurStage)){
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            SceneManager.LoadScene(1);
        }else{
            Screen.orientation = ScreenOrientation.Portrait;
            SceneManager.LoadScene(2);
        }
        
        Umeng.GA.StartLevel("Level_" + Data.GameData.CurStage);
    }
}
