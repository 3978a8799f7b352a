/*
 * Starts Umeng analytics once and forwards the app's pause, resume and quit events to it. Awake
 * keeps the object across scene loads, so these callbacks keep working after LoadGameScene
 * switches scenes.
 */
using UnityEngine;

public class UmengManager : SingletonMono<UmengManager> {

    public UmengManager() {
        
    }

    private void Awake() {
        DontDestroyOnLoad(this.transform.gameObject);
    }
    // Use this for initialization
    void Start () {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Google Android");
    }

    void OnApplicationPause(bool isPause) {
        // The same callback reports both directions: true when the app is paused, false when it
        // resumes.
        if (isPause) {
            Umeng.Analytics.onPause();
        } else {
            Umeng.Analytics.onResume();
        }
    }

    void OnApplicationQuit() {
        Umeng.Analytics.onKillProcess();
    }
}
