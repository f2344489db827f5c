using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start program does: its scene code, its frames and its commands. Deals are
/// built by moving named cards with the scripts' own Slot.AddCard.
/// </summary>
public static class Table
{
    static Table()
    {
        Scenes.Register();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    }

    public static string Scene
    {
        get { return SceneManager.ActiveSceneName; }
    }

    public static Packet Packet
    {
        get { return GlobalSettings.thePacket; }
    }

    public static Slot You
    {
        get { return GlobalSettings.thisPlayer; }
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(0.04f);
    }

    /// <summary>
    /// Presses a button (or toggles, drags) as the start program does, and lets a scene load and start.
    /// </summary>
    public static void Do(string command)
    {
        Program.Command(command);
        Frames(0.04f);
    }

    public static void Frames(float seconds)
    {
        float end = Time.time + seconds - 0.001f;
        while (Time.time < end)
        {
            PlayerLoop.RunFrame();
        }
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Single(c => c.name == name);
    }

    public static Card Card(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Card>().Single(c => c.fullname == name);
    }

    public static string[] Hand(Slot slot)
    {
        return slot.Cards.Select(c => c.GetComponent<Card>().fullname).ToArray();
    }

    /// <summary>
    /// Starts a game from the Start screen with the given mate rule; if a computer seat leads, its I1
    /// has landed on the desk.
    /// </summary>
    public static void NewGame(GlobalSettings.OnMate onMate = GlobalSettings.OnMate.NewRound)
    {
        GlobalSettings.onMate = onMate;
        GlobalSettings.BgIndex = 0;
        GlobalSettings.SaveSettings();
        Load("Start");
        Do("NewGame");
        Frames(0.5f);
    }

    /// <summary>
    /// The seat that holds or played I1.
    /// </summary>
    public static int Leader
    {
        get
        {
            Card first = Card("I1");
            return Array.IndexOf(Packet.PlayerSlots, first.CurrentSlot == Packet.Desk ? first.PreviousSlot : first.CurrentSlot);
        }
    }

    /// <summary>
    /// The seat k places after the leader.
    /// </summary>
    public static Slot Seat(int k)
    {
        return Packet.PlayerSlots[(Leader + k) % 4];
    }

    /// <summary>
    /// Your place after the leader.
    /// </summary>
    public static int YourPlace
    {
        get { return (4 + Array.IndexOf(Packet.PlayerSlots, You) - Leader) % 4; }
    }

    public static void Give(Slot slot, string cards)
    {
        foreach (string name in cards.Split(' '))
        {
            GameObject card = Card(name).gameObject;
            slot.AddCard(card);
            Packet.RemoveCard(card);
        }
    }

    /// <summary>
    /// The named card is played onto the desk from the given seat.
    /// </summary>
    public static void Play(Slot slot, string card)
    {
        Give(slot, card);
        Packet.Desk.AddCard(Card(card).gameObject);
    }

    /// <summary>
    /// Every card of the seats and the desk but the one to keep goes back to the packet.
    /// </summary>
    public static void Clear(string keep = null)
    {
        foreach (Slot slot in Packet.PlayerSlots.Concat(new[] { Packet.Desk }))
        {
            foreach (GameObject card in slot.Cards.Where(c => c.GetComponent<Card>().fullname != keep).ToList())
            {
                slot.RemoveCard(card);
                Packet.AddCard(card);
            }
        }
    }

    /// <summary>
    /// Every card but I1 goes back to the packet, then hands[k] goes to the seat k places after the
    /// leader. Gives back the seats in that order.
    /// </summary>
    public static Slot[] Deal(params string[] hands)
    {
        Slot[] seats = Enumerable.Range(0, 4).Select(Seat).ToArray();
        Clear("I1");
        for (int k = 0; k < 4; k++)
        {
            string cards = string.Join(" ", hands[k].Split(' ').Where(name => name != "I1"));
            if (cards.Length > 0)
            {
                Give(seats[k], cards);
            }
        }
        return seats;
    }

    /// <summary>
    /// Runs the game; whenever it has waited a second for you, you play the first card of your hand
    /// that the desk accepts. Stops when the condition holds, the game leaves GamePlay, or after
    /// 600 s of game time.
    /// </summary>
    public static void PlayOut(Func<bool> until = null)
    {
        float start = Time.time;
        float lastPending = Time.time;
        while (Scene == "GamePlay" && (until == null || !until()) && Time.time - start < 600)
        {
            PlayerLoop.RunFrame();
            if (PlayerLoop.IsPending)
            {
                lastPending = Time.time;
            }
            else if (Time.time - lastPending >= 1)
            {
                PlayYourTurn();
                lastPending = Time.time;
            }
        }
        if (Scene != "GamePlay")
        {
            PlayerLoop.RunFrame();
        }
    }

    /// <summary>
    /// You play the first card of your hand that the desk accepts.
    /// </summary>
    public static void PlayYourTurn()
    {
        foreach (string card in Hand(You))
        {
            Program.Command("drag " + card);
            if (!Hand(You).Contains(card))
            {
                break;
            }
        }
    }
}
