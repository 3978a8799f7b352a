/*
 * Sets up the UI package, button sound and ads when the scene starts. After a half-second delay,
 * each frame it creates and shows a new Menu whenever none exists or the last one is no longer
 * showing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using FairyGUI;

public class AdsPlayer : SingletonMono<AdsPlayer>
{
    Menu menu;
    float timer = 0.5f;

    void Start()
    {
        UIPackage.AddPackage("UI/UI");
        UI.UIBinder.BindAll();
        UIConfig.buttonSound = Resources.Load<AudioClip>("Audios/pop_button");
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
    /// <summary>
    /// Shows a rewarded video only when that placement is ready, otherwise the call does nothing.
    /// The outcome is passed to HandleShowResult.
    /// </summary>
    public void PlayAds()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer > 0)
        {
            return;
        }
        if (menu != null && menu.isShowing)
        {
            return;
        }
        menu = new Menu();
        menu.Show();
    }
}
