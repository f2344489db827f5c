using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: loads the Splash scene, runs frames, takes one typed command a
/// line (NAME, toggle NAME, drag CARD, an empty line) and prints the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Run();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line.Trim());
            if (Application.IsQuitRequested)
            {
                break;
            }
            Run();
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// Runs frames until nothing has been pending for one second of game time, or for 60 s at most,
    /// or, once a button that was off has turned on (Skip), until a later frame in which no card moved.
    /// </summary>
    public static void Run()
    {
        float start = Time.time;
        float lastPending = Time.time;
        Button[] off = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => !b.interactable).ToArray();
        // The cards' positions after the last frame, kept once a button that was off has turned on.
        Vector3[] cards = null;
        while (Time.time - lastPending < 1 && Time.time - start < 60)
        {
            PlayerLoop.RunFrame();
            if (cards != null)
            {
                Vector3[] now = CardPositions();
                if (cards.SequenceEqual(now))
                {
                    return;
                }
                cards = now;
            }
            else if (off.Any(b => b.interactable))
            {
                cards = CardPositions();
            }
            if (PlayerLoop.IsPending)
            {
                lastPending = Time.time;
            }
        }
    }

    static Vector3[] CardPositions()
    {
        return UnityEngine.Object.FindObjectsOfType<Card>().Select(c => c.transform.position).ToArray();
    }

    public static void Command(string line)
    {
        if (line.StartsWith("toggle "))
        {
            Toggle(line.Substring(7));
        }
        else if (line.StartsWith("drag "))
        {
            Drag(line.Substring(5));
        }
        else if (line.Length > 0)
        {
            Press(line);
        }
    }

    static void Press(string name)
    {
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null)
        {
            Console.WriteLine("No button " + name + " here.");
        }
        else if (button.interactable)
        {
            button.onClick();
        }
    }

    /// <summary>
    /// Turns that toggle on and the others of the screen off, as a toggle group does.
    /// </summary>
    static void Toggle(string name)
    {
        Toggle[] toggles = UnityEngine.Object.FindObjectsOfType<Toggle>();
        if (!toggles.Any(t => t.name == name))
        {
            Console.WriteLine("No toggle " + name + " here.");
            return;
        }
        foreach (Toggle toggle in toggles.Where(t => t.name != name))
        {
            toggle.isOn = false;
        }
        toggles.First(t => t.name == name).isOn = true;
    }

    /// <summary>
    /// Drags your card onto the desk as Unity would deliver it.
    /// </summary>
    static void Drag(string name)
    {
        Card card = UnityEngine.Object.FindObjectsOfType<Card>().FirstOrDefault(c => c.fullname == name && c.CurrentSlot == GlobalSettings.thisPlayer);
        if (card == null)
        {
            Console.WriteLine("No card " + name + " in your hand.");
            return;
        }
        Slot desk = GlobalSettings.thePacket.Desk;
        Input.mousePosition = card.transform.position;
        card.OnMouseDown();
        Input.mousePosition = desk.transform.position;
        card.OnMouseDrag();
        card.OnTriggerEnter2D(desk.GetComponent<Collider2D>());
        card.OnMouseUp();
    }

    static string CardText(GameObject card)
    {
        Card c = card.GetComponent<Card>();
        return c.IsFlipped ? c.fullname + " '" + card.transform.FindChild("Year").GetComponent<TextMesh>().text + "'" : "##";
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("== " + SceneManager.ActiveSceneName + " ==");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine(text.name + ": " + text.text + (text.color == Color.black ? "" : " (" + text.color + ")"));
        }
        foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
        {
            screen.AppendLine("[" + (toggle.isOn ? "x" : " ") + "] " + toggle.name);
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
        {
            screen.AppendLine(image.name + " image: " + (image.sprite == null ? "none" : image.sprite.name));
        }
        foreach (Packet packet in UnityEngine.Object.FindObjectsOfType<Packet>())
        {
            foreach (Slot slot in packet.PlayerSlots.Concat(new[] { packet.Desk }))
            {
                screen.AppendLine(slot.name + ": " + string.Join(", ", slot.Cards.Select(CardText)));
            }
        }
        screen.AppendLine("Buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.interactable ? b.name : "(" + b.name + ")")));
        return screen.ToString();
    }
}
