/*
 * Handles the player touching the stage goal: it stops player control, slides the player onto the
 * goal's x and reports the finish to analytics. After 0.7 s it loads the next stage or, after
 * stage 25, scene 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class StageComplete : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {        
        if (other.tag.CompareTo(Data.ColliderType.Player.ToString()) == 0)
        {
            // Disabling PlayerMove stops its input, and StopMove kills the running tweens before
            // the slide is queued.
            PlayerMove.instance.enabled = false;
            PlayerMove.instance.StopMove();
            Sequence mySeq = DOTween.Sequence();
            mySeq.Append(PlayerMove.instance.transform.DOMoveX(transform.position.x, PlayerMove.instance.moveTimeOffset)
                .SetDelay(0.1f).OnComplete(LoadScene).SetEase(Ease.Linear));           
            Umeng.GA.FinishLevel("Level_" + Data.GameData.CurStage);
        }
    }
    IEnumerator LoadSceneOffset()
    {
        yield return new WaitForSeconds(0.7f);
        if (Data.GameData.CurStage >= 25)
        {
            Umeng.Analytics.Event("CompleteAllStage");
            Data.GameData.CurStage = 1;
            UnityEngine.SceneManagement.SceneManager.LoadScene(3);
        }
        else
        {
            // Stage rises only when the finished stage equals it and is below 25. Example: Stage 5
            // and CurStage 5 become 6 and 6, while replaying stage 3 moves only CurStage to 4.
            if (Data.GameData.Stage < 25 && Data.GameData.Stage == Data.GameData.CurStage)
            {
                Data.GameData.Stage++;
            }
            Data.GameData.CurStage++;
            
            SceneManagerEx.Instance.LoadGameScene();
        }
    }
    void LoadScene()
    {        
        StartCoroutine("LoadSceneOffset");
    }

}
