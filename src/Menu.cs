/*
 * Builds the start menu from the FairyGUI Start component and wires its buttons to start the game,
 * reset progress, quit and play ads. Setup first resets saved progress to stage 1 when the app
 * version differs from the stored one. It then disables the reset button while progress is already
 * at stage 1.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 菜单面板
/// </summary>
public class Menu : Window
{

    public Menu()
    {

    }
    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("UI", "Start").asCom;
        Center();

        this.modal = false;
        
        // This runs before the Stage check below, so a reset caused by a version change also
        // leaves the reset button disabled.
        if(Application.version.CompareTo( Data.GameData.Version ) != 0) {
            Data.GameData.Stage = 1;
        }
        // The current version is stored whatever the comparison decided.
        PlayerPrefs.SetString("Version", Application.version);

        contentPane.GetChild("n3").onClick.Add(OnClickStartGameBtn);
        contentPane.GetChild("n8").onClick.Add(OnClickResetBtn);

        if(Data.GameData.Stage == 1) {
            contentPane.GetChild("n8").enabled = false;
        }

        contentPane.GetChild("n9").onClick.Add(OnClickExitGameBtn);
        contentPane.GetChild("n10").onClick.Add(OnClickAdsBtn);


        contentPane.GetTransition("t0").autoPlay = true;
    }

    private void OnClickAdsBtn() {
        SingletonMono<AdsPlayer>.instance.PlayAds();
    }

    private void OnClickExitGameBtn() {
        Application.Quit();
    }

    private void OnClickResetBtn() {
        Data.GameData.Stage = 1;
        contentPane.GetChild("n8").enabled = false;
    }

    private void OnClickStartGameBtn() {
        
        Dispose();
        
        StageCamera.main.clearFlags = CameraClearFlags.Color;
        StageCamera.main.backgroundColor = Color.black;

        // Play resumes at the stored progress: Stage 4 makes CurStage 4, and LoadGameScene then
        // picks the scene for that stage.
        Data.GameData.CurStage = Data.GameData.Stage;
        SingletonBase<SceneManagerEx>.Instance.LoadGameScene();
    }

    
}
