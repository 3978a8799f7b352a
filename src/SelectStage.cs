/*
 * Fills a dropdown with one entry per stage up to Data.GameData.Stage and reloads the game when a
 * different entry is picked. Option index n maps to stage n+1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectStage : MonoBehaviour {

    Dropdown dd;

    public int lastIndex = -1;

	// Use this for initialization
	void Start () {

        dd = GetComponent<Dropdown>();

        List<string> strList = new List<string>();
        for (int i = 1; i <= Data.GameData.Stage; i++) {
            // D2 pads the number to two digits, so stage 3 appears as 03 inside the label.
            strList.Add("第"+ i.ToString("D2") +"关");
        }

        dd.RefreshShownValue();
        dd.AddOptions(strList);

        // The value is set before the listener is added and lastIndex matches it, so opening the
        // scene does not trigger a reload.
        dd.value = Data.GameData.CurStage - 1;
        lastIndex = Data.GameData.CurStage - 1;

        dd.onValueChanged.AddListener(OnValueChange);
    }

    public void OnValueChange(int index) {
        if(lastIndex != index) {
            // The stage being left is reported as failed before CurStage changes to the new one.
            Umeng.GA.FailLevel("Level_" + Data.GameData.CurStage);
            Data.GameData.CurStage = index + 1;
            lastIndex = index;
            SingletonBase<SceneManagerEx>.Instance.LoadGameScene();
        }
    }
}
