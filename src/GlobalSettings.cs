/*
 * Static state shared across scenes: settings kept in PlayerPrefs under OnMate and BgIndex, the
 * current packet and local player slot, a debug text, and a saved game stored as JSON of thePacket
 * under persistentDataPath. FillState records where each card lies into state.AllCards, in the
 * shape CardUtility.UpdateCard reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using System.IO;
using UnityEngine.SceneManagement;
public class GlobalSettings
{
    public static int MaxDraw = 1;
    public enum OnMate
    {
        NewRound = 0,
        CompleteRound = 1
    }
  public static  OnMate onMate;
    public static int BgIndex;

    public static bool FirstPlay=true;
   public static void SaveSettings()
    {
        PlayerPrefs.SetInt("OnMate", (int)onMate);
        PlayerPrefs.SetInt("BgIndex", BgIndex);

    }
  public static   void LoadSettings()
    {
        // Missing keys fall back to background 0 and NewRound.
        BgIndex = PlayerPrefs.GetInt("BgIndex", 0);
        onMate = (OnMate)PlayerPrefs.GetInt("OnMate",( (int)OnMate.NewRound));
    }

    public static object SaveLoad { get; private set; }

    public static void SaveGame()
    {
        string json = JsonUtility.ToJson(thePacket);
        File.WriteAllText(Application.persistentDataPath + "/savedGames.gd", json);
    }

    public static void LoadGame()
    {

        if (File.Exists(Application.persistentDataPath + "/savedGames.gd"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/savedGames.gd");

            // Overwrites the fields of the existing packet in place; with no saved file or no
            // packet, nothing changes.
            if (thePacket != null)
                JsonUtility.FromJsonOverwrite(json, thePacket);
        }

    }
    public static void FillState()
    {
        state = new GameState();
        state.thePacket = thePacket;
        List<CardState> allCards = new List<CardState>();
        // i counts player slots, so each card's slotnum is its seat index; player-slot cards come
        // first, then desk cards.
        var i = 0;
        foreach (var item in thePacket.PlayerSlots)
        {
            foreach (var it in item.Cards)
            {
                allCards.Add(new CardState()
                {

                    Name = it.GetComponent<Card>().fullname,
                    slot = Slot.SlotKind.PlayerSlot,
                    card = it.GetComponent<Card>(),
                    position = it.transform.position,
                    rotation = it.transform.rotation,
                    slotnum = i

                });
            }
            i++;
        }
        foreach (var it in thePacket.Desk.Cards)
        {

            // A desk card's slotnum is the index of its PreviousSlot in PlayerSlots, or -1 when
            // that slot is not in the array.
            allCards.Add(new CardState()
            {
                Name = it.GetComponent<Card>().fullname,
                slot = Slot.SlotKind.DeskSlot,
                card = it.GetComponent<Card>(),
                position = it.transform.position,
                rotation = it.transform.rotation,
                slotnum = System.Array.IndexOf(thePacket.PlayerSlots, it.GetComponent<Card>().PreviousSlot)

            });
        }


        state.AllCards = allCards;
    }

    public static Text DebugLog;

    public static void WiteLog(string logText)
    {
        // Replaces the text, so only the latest message shows; DebugLog must be assigned before
        // the first call.
        DebugLog.text = logText;
    }

    public static Slot thisPlayer { get; internal set; }
    internal static Scene GamePlayScene;

    internal static Scene StartScene;
    public static bool bShownAdd;

    public static GameState state;
    public static Packet thePacket;
}
