using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects as the scene files would: the public fields the scripts read are set
/// and every button and toggle is wired to its handler. Each scene is registered under the name the
/// scripts load.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The text of the Help scene's single label, which Screen prints as "Rules: ..." on one line
    /// per newline.
    /// </summary>
    public const string Rules =
        "The seat holding I1 leads with it; the seats play in turn.\n" +
        "Follow the led suit when you can; on an empty desk any card may lead.\n" +
        "Cards rank 2 to 13, and 1 is the highest.\n" +
        "All followed suit: the desk is thrown out and the seat of the highest card leads.\n" +
        "A seat that cannot follow has mated: the desk goes to the seat of the highest card of the led suit,\n" +
        "which leads next; at once (NewRound), or after the round to the seat highest at the first mate (CompleteRound).\n" +
        "A seat that empties its hand is ranked, and loses its rank if cards come back to it.\n" +
        "Ranks: King, Queen, Jack; the last seat left is the Ass.";

    /// <summary>
    /// Must run before the first LoadScene, because LoadPending looks builders up with the
    /// dictionary indexer and throws KeyNotFoundException for an unregistered name.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Splash", Splash);
        SceneManager.Register("Start", Start);
        SceneManager.Register("Settings", Settings);
        SceneManager.Register("ColorSettings", ColorSettings);
        SceneManager.Register("GamePlay", GamePlay);
        SceneManager.Register("GameOver", GameOver);
        SceneManager.Register("Help", Help);
    }

    /// <summary>
    /// Each object is made without a parent at world (x, y, 0). AddComponent also gives any null
    /// public List field an empty list. The component is returned, and its gameObject reaches the
    /// new object.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject.AddComponent<T>();
    }

    static Text Label(string name, string text = "")
    {
        Text label = Add<Text>(name);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Press finds a button by object name and takes the first one created, so names should differ
    /// within a scene.
    /// </summary>
    static Button Button(string name, Action onClick)
    {
        Button button = Add<Button>(name);
        button.onClick = onClick;
        return button;
    }

    static Toggle Toggle(string name, Action<bool> onValueChanged = null)
    {
        Toggle toggle = Add<Toggle>(name);
        toggle.onValueChanged = onValueChanged;
        return toggle;
    }

    static void Splash()
    {
        Add<Splash>("Splash");
    }

    static void Start()
    {
        StartMenu menu = Add<StartMenu>("StartMenu");
        menu.audiotitle = Add<AudioSource>("TitleMusic");
        menu.DebugLog = Label("DebugLog");
        // These names are the commands a player types; for example, "NewGame" calls
        // menu.OnNewGame.
        Button("Continue", menu.OnContinue);
        Button("NewGame", menu.OnNewGame);
        Button("Settings", menu.OnSettings);
        Button("Colours", menu.OnColorChange);
        Button("Help", menu.OnHelp);
        Button("Exit", menu.OnExit);
    }

    static void Settings()
    {
        GameSettings settings = Add<GameSettings>("GameSettings");
        // These toggles have no handler; the "toggle NAME" command sets one on and the other off.
        settings.OnMateNewRound = Toggle("NewRound");
        settings.OnMateCompleteRound = Toggle("CompleteRound");
        settings.audioTitle = Add<AudioSource>("TitleMusic");
        Button("Save", settings.OnSaveSettings);
        Button("Cancel", settings.OnCancelSettings);
        Button("Default", settings.OnDefaultSettings);
    }

    static void ColorSettings()
    {
        ColorSettings settings = Add<ColorSettings>("ColorSettings");
        settings.SelectedImg = Add<Image>("Preview");
        // All three background toggles report to the same ToggleImage handler.
        settings.BgToggles = new[] { Toggle("Back0", settings.ToggleImage), Toggle("Back1", settings.ToggleImage), Toggle("Back2", settings.ToggleImage) };
        settings.audioTitle = Add<AudioSource>("TitleMusic");
        Button("Save", settings.OnSaveSettings);
        Button("Cancel", settings.OnCancelSettings);
    }

    /// <summary>
    /// The collider matters: Drag passes desk.GetComponent&lt;Collider2D&gt;() to OnTriggerEnter2D,
    /// and that lookup would be null without it.
    /// </summary>
    static Slot Seat(string name, Slot.SlotKind kind, float x, float y)
    {
        Slot slot = Add<Slot>(name, x, y);
        slot.SlotType = kind;
        slot.gameObject.AddComponent<BoxCollider2D>();
        return slot;
    }

    static void GamePlay()
    {
        // The seat order becomes the order of PlayerSlots and of the slot lines in Screen. Only
        // "You" is a PlayerSlot.
        Slot[] seats =
        {
            Seat("You", Slot.SlotKind.PlayerSlot, 0, -4),
            Seat("West", Slot.SlotKind.ComputerPlayerSlot, -8, 0),
            Seat("North", Slot.SlotKind.ComputerPlayerSlot, 0, 4),
            Seat("East", Slot.SlotKind.ComputerPlayerSlot, 8, 0)
        };
        Slot desk = Seat("Desk", Slot.SlotKind.DeskSlot, 0, 0);
        Slot group = Seat("GroupSlot", Slot.SlotKind.GroupSlot, 0, 0);

        // This is the template that Instantiate deep-copies. CardText finds the "Year" child by
        // name, so these child names must stay as they are.
        GameObject cardPrefab = new GameObject("CardPrefab");
        cardPrefab.AddComponent<Card>();
        cardPrefab.AddComponent<BoxCollider2D>();
        foreach (string side in new[] { "Front", "Back" })
        {
            // The parent setter keeps world position. Both the child and the prefab sit at the
            // origin, so each child's localPosition stays zero.
            Add<SpriteRenderer>(side).transform.parent = cardPrefab.transform;
        }
        foreach (string text in new[] { "Year", "Paragraph" })
        {
            Add<TextMesh>(text).transform.parent = cardPrefab.transform;
        }

        Packet packet = Add<Packet>("Packet", -12, -6);
        packet.SkipButton = Button("Skip", packet.OnSkip);
        // The Image makes the Skip button appear among the image lines of Screen.
        packet.SkipButton.gameObject.AddComponent<Image>();
        packet.GroupSlot = group;
        packet.Desk = desk;
        packet.CardPrefab = cardPrefab;
        packet.PlayerSlots = seats;
        packet.RemainCount = Add<TextMesh>("RemainCount");
        packet.OutPos = new Vector3(30, 0, 0);
        packet.audioAddCard = Add<AudioSource>("AddCard");
        packet.audioTapCard = Add<AudioSource>("TapCard");
        packet.audioUntapCard = Add<AudioSource>("UntapCard");
        packet.audioThrow = Add<AudioSource>("Throw");
        packet.audioReturnOthers = Add<AudioSource>("ReturnOthers");
        packet.audioReturnPlayer = Add<AudioSource>("ReturnPlayer");
        packet.audioBg = Add<AudioSource>("Background");

        StartMenu menu = Add<StartMenu>("StartMenu");
        menu.DebugLog = Label("DebugLog");
        Button("Menu", menu.LoadMainmenu);
    }

    /// <summary>
    /// GameOver and Help share this: a GameOver component with its three audio sources. Only
    /// GameOver goes on to set the label fields.
    /// </summary>
    static GameOver GameOverAudio()
    {
        GameOver gameOver = Add<GameOver>("GameOver");
        gameOver.audioWin = Add<AudioSource>("Win");
        gameOver.audioLoose = Add<AudioSource>("Loose");
        gameOver.audioTitle = Add<AudioSource>("TitleMusic");
        return gameOver;
    }

    static void GameOver()
    {
        GameOver gameOver = GameOverAudio();
        gameOver.First = Label("First");
        gameOver.Second = Label("Second");
        gameOver.Third = Label("Third");
        gameOver.Forth = Label("Forth");
        gameOver.Status = Label("Status");
        Button("MainMenu", gameOver.LoadMainmenu);
    }

    static void Help()
    {
        Label("Rules", Rules);
        // Back borrows LoadMainmenu from a GameOver object that is built just for this scene.
        Button("Back", GameOverAudio().LoadMainmenu);
    }
}
