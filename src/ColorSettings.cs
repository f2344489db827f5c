/*
 * Background picker screen. Start loads settings and turns on the toggle at the stored BgIndex,
 * ToggleImage previews the matching sprite, and OnSaveSettings stores the chosen index and returns
 * to the Start scene. Toggle i corresponds to sprite i of Sprites/Cardbg, the same array
 * CardUtility indexes with BgIndex.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class ColorSettings : MonoBehaviour
{
    int BgIndex;
     public Image SelectedImg;
     public Toggle[] BgToggles;
     Sprite[] cardbgSprites;

     public AudioSource audioTitle;
    // Use this for initialization
    void Start()
    {

        GlobalSettings.LoadSettings();
        BgIndex = GlobalSettings.BgIndex;
        SetTo();
        audioTitle.Play();
    }

    void SetTo()
    {
        for (int i = 0; i < BgToggles.Length; i++)
        {
            BgToggles[i].isOn = i == BgIndex;
        }
    }
    public void ToggleImage(bool bl)
    {
        // Sprites load on the first toggle change and are reused afterwards.
        if (cardbgSprites == null)
            cardbgSprites = Resources.LoadAll<Sprite>("Sprites/Cardbg");

        for (int i = 0; i < BgToggles.Length; i++)
        {
            if (BgToggles[i].isOn)
            {
                SelectedImg.sprite = cardbgSprites[i];
            }
        }
    }
    void SetFrom()
    {
        // If no toggle is on, BgIndex keeps its loaded value; if several are on, the last one
        // wins.
        for (int i = 0; i < BgToggles.Length; i++)
        {
            if (BgToggles[i].isOn)
            {
                BgIndex = i;
            }

        }
    }

    public void OnSaveSettings()
    {
        SetFrom();
        GlobalSettings.BgIndex = BgIndex;
        GlobalSettings.SaveSettings();
        SceneManager.LoadScene("Start");
        Debug.Log("New Game");
    }
    public void OnCancelSettings()
    {
        SceneManager.LoadScene("Start");
    }
}
