/*
 * Drives the title menu: it plays looping title music, logs a connectivity check, starts the ad
 * player ten seconds in and polls it every frame. Its button handlers load the other scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class StartMenu : MonoBehaviour {

    public AudioSource audiotitle;
    public AdsPlayer adsplayer;
    public Text DebugLog;

    // Use this for initialization
    void Start () {
       
        GlobalSettings.DebugLog = DebugLog;
        GlobalSettings.WiteLog("in start,"+IsConnected("http://www.google.com"));
        // The new AdsPlayer replaces any reference set in the Inspector; Update calls PlayAds on
        // it every frame.
        this.adsplayer = new AdsPlayer();
        this.Invoke("StartAds",10);

        // The music is optional here, but OnContinue, OnNewGame and OnSettings call Stop without
        // checking, so they need it set.
        if (this.audiotitle != null)
        {
            audiotitle.loop = true;
            audiotitle.Play();
        }
    }

    public void StartAds()
    {
    GlobalSettings.WiteLog("gonna start add");
    adsplayer.ExpireTime();
    }
    public void OnContinue()
    {
        // Unlike OnNewGame, this leaves GlobalSettings.state as it is before loading GamePlay.
        audiotitle.Stop();
        SceneManager.LoadScene("GamePlay");
    }

    public void OnNewGame()
    {
        audiotitle.Stop();
        // A new game reloads the settings and clears the saved state before GamePlay loads.
        GlobalSettings.LoadSettings();
        GlobalSettings.state = null;
        SceneManager.LoadScene("GamePlay");
        Debug.Log("New Game");
    }

    public void OnExit()
    {
        Application.Quit();
    }

    public void OnSettings()
    {
        audiotitle.Stop();
        SceneManager.LoadScene("Settings");
        Debug.Log("New Game");
    }

    public void OnColorChange()
    {
        SceneManager.LoadScene("ColorSettings");
      }

    public void OnHelp() {
        SceneManager.LoadScene("Help");
    }

    public void LoadMainmenu()
    {
        GlobalSettings.FillState();
        SceneManager.LoadScene("Start");
    }

    public void Update()
    {
        adsplayer.PlayAds();
    }


    public static bool  IsConnected(string hostedURL="http://www.google.com") { 
        using (WWW www = new WWW(hostedURL))
        {
            return www.error==null;
        }
    }
}
