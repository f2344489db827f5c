/*
 * OnMate settings screen: two toggles map onto GlobalSettings.OnMate, and saving writes all
 * settings and returns to the Start scene.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameSettings : MonoBehaviour
{
    int MaxDraw;
    GlobalSettings.OnMate OnMate;

    public Toggle OnMateNewRound;
    public Toggle OnMateCompleteRound;

    public AudioSource audioTitle;
    // Use this for initialization
    void Start()
    {

        // Loading first also fills BgIndex, so SaveSettings writes the stored background back
        // unchanged alongside the new OnMate value.
        GlobalSettings.LoadSettings();
        OnMate = GlobalSettings.onMate;
        SetTo();
        audioTitle.Play();
    }

    void SetTo()
    {
        OnMateNewRound.isOn = OnMate == GlobalSettings.OnMate.NewRound;
        OnMateCompleteRound.isOn = OnMate == GlobalSettings.OnMate.CompleteRound;
    }
    void SetFrom()
    {
        // Only the NewRound toggle is read: off means CompleteRound, even when both toggles are
        // off.
        OnMate = OnMateNewRound.isOn ? GlobalSettings.OnMate.NewRound : GlobalSettings.OnMate.CompleteRound;
    }

    public void OnSaveSettings()
    {
        SetFrom();
        GlobalSettings.onMate = OnMate;
        GlobalSettings.SaveSettings();
        SceneManager.LoadScene("Start");
        Debug.Log("New Game");

    }
    public void OnCancelSettings()
    {
        SceneManager.LoadScene("Start");
    }
    public void OnDefaultSettings()
    {
        // Changes only the screen; nothing is stored until OnSaveSettings.
        MaxDraw = 1;
        OnMate = GlobalSettings.OnMate.CompleteRound;
        SetTo();
    }
}
