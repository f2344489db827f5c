/*
 * Holds the 52-card deck and drives the turn cycle of a card game. A new game builds, shuffles and
 * deals the deck, while a saved state is replayed into the cards and seats instead. Turn order
 * lives in PlayingSlots and PlayingSlotIndex, and seats call PlayNext after acting. PlayNext
 * records seats that have emptied their hands in RankList and then either hands the turn on or
 * calls StartRound, which clears the desk and lets DoPlay rebuild the order from LastDeserved.
 * DoPlay loads the GameOver scene once at most one seat still holds cards, and state such as the
 * mate policy, this player and the packet itself is shared through GlobalSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class Packet : MonoBehaviour
{
    public Button SkipButton;
    public Slot GroupSlot;
    public Slot Desk;
    public GameObject CardPrefab;
    public Slot[] PlayerSlots;
    /// <summary>
    /// Seats that still hold cards, in turn order for the current round; DoPlay rebuilds it and
    /// PlayingSlotIndex steps through it.
    /// </summary>
    List<Slot> PlayingSlots;

    public TextMesh RemainCount;
    public Vector3 OutPos;
	public static Packet current = null;

    public List<GameObject> Cards;
    Vector3 Position;

    private int ReTakeCount;
    /// <summary>
    /// Position in PlayingSlots of the seat whose turn it is; DoPlay resets it to 0, and a value at
    /// or past the count makes PlayNext start a new round.
    /// </summary>
    private int PlayingSlotIndex;
    /// <summary>
    /// Seat that leads the next round; DoPlay builds the order starting from it and then clears it,
    /// and while it is null the order starts from PlayerSlots[0].
    /// </summary>
    public Slot LastDeserved;
    /// <summary>
    /// Seats in the order they ran out of cards; DoPlay appends the last seat still holding cards
    /// when it ends the game.
    /// </summary>
    public List<Slot> RankList = new List<Slot>();
    public List<string> RankListString = new List<string>();

    public AudioSource audioAddCard;
    public AudioSource audioTapCard;
    public AudioSource audioUntapCard;

    public AudioSource audioThrow;
    public AudioSource audioReturnOthers;
    public AudioSource audioReturnPlayer;
    public AudioSource audioBg;

    // Use this for initialization
    void Start()
    {
        // The skip button stays hidden and disabled until UpdateSkippable sees this player's hand
        // empty.
        SkipButton.interactable = false;
        SkipButton.image.color = new Color(1f, 1f, 1f, 0f);
        GlobalSettings.bShownAdd = false;

        this.audioBg.loop = true;
        this.audioBg.Play();
        
        Position = this.gameObject.transform.position;
        GlobalSettings.thePacket = this;
        // The first seat is this player, whose hand UpdateSkippable checks.
        GlobalSettings.thisPlayer = PlayerSlots[0];

        if (GlobalSettings.state == null)
        {
            // A new game must build, shuffle, deal and then find the opening seat in this order,
            // since ServeToSlots takes cards from the front of the already shuffled Cards.
            ReTakeCount = 0;
            InitiliaseCards();
            RandomizeCards();
            ServeToSlots();
            StartFirstRound();
        }
        else
        {
            UpdateFromState();
        }
    }

    void UpdateFromState()
    {
        // Cards are rebuilt from the saved state rather than created and dealt, so each seat, the
        // packet and the desk are restacked afterwards.
        CardUtility.Initialise();
        foreach (var card in GlobalSettings.state.AllCards)
        {
            CardUtility.UpdateCard(card, CardPrefab);
        }

        foreach (var slot in PlayerSlots)
        {
            slot.ReorderZ();
        }
        this.ReorderZ();
        Desk.ReorderZ();

        // The turn order, the turn, the ranking and the mate's winner come from the kept packet,
        // each seat mapped by its index in PlayerSlots; then the seat whose turn it was plays, or,
        // when the desk's last card is its own, moves the turn on.
        Packet kept = GlobalSettings.state.thePacket;
        Func<Slot, Slot> seat = slot => slot == null ? null : PlayerSlots[Array.IndexOf(kept.PlayerSlots, slot)];
        PlayingSlots = kept.PlayingSlots.Select(seat).ToList();
        PlayingSlotIndex = kept.PlayingSlotIndex;
        RankList = kept.RankList.Select(seat).ToList();
        TempDeservedPlayer = seat(kept.TempDeservedPlayer);
        if (Desk.Cards.Count > 0 && Desk.Cards.Last().GetComponent<Card>().PreviousSlot == PlayingSlots[PlayingSlotIndex])
        {
            PlayingSlots[PlayingSlotIndex].PlayNext();
        }
        else
        {
            PlayingSlots[PlayingSlotIndex].Play();
        }
    }

    void ServeToSlots()
    {
        // With four seats this is 13; with three it is 17.33, truncated to 17 per seat, so one
        // card stays in the packet. Take always reads from the front because Serve removes each
        // dealt card from Cards.
        float count = 52f / PlayerSlots.Length;
        foreach (var slot in PlayerSlots)
        {
            Serve(Cards.Take((int)count).ToList(), slot);
        }
    }

    public void StartRound()
    {
        // An empty desk goes straight to DoPlay; otherwise the desk is cleared first, and only the
        // bin path carries on to DoPlay here.
        if (this.Desk.Cards.Count > 0)
        {
            if (this.Desk.IsAbleToPushToBin())
            {
                this.Desk.PushToBin();
            }
            else
            {
                if (GlobalSettings.onMate == GlobalSettings.OnMate.NewRound)
                {
                    this.Desk.PushToDeservedPlayer();
                }
                else if (GlobalSettings.onMate == GlobalSettings.OnMate.CompleteRound)
                {
                    if (TempDeservedPlayer != null)
                    {
                        this.Desk.PushToTempDeservedPlayer();
                    }
                    else
                    {
                        this.Desk.PushToDeservedPlayer();
                    }

                    // Cleared so that the next round under CompleteRound records a fresh deserving
                    // seat.
                    TempDeservedPlayer = null;
                }
                // The desk's cards are on their way to a seat; the last to arrive starts the next
                // round.
                return;
            }

        }

        DoPlay();
    }

    /// <summary>
    /// Under CompleteRound, holds the first seat recorded as deserving the desk while the round
    /// finishes; StartRound sends the desk to it when it is set, then clears it.
    /// </summary>
    public Slot TempDeservedPlayer = null;

    public void StartFirstRound()
    {
        GlobalSettings.FirstPlay = true;

        // The seat holding the card named I1 leads the first round; the break leaves only the
        // inner loop, so the search goes on over later seats.
        foreach (var slot in PlayerSlots)
        {
            foreach (var card in slot.Cards)
            {
                Card c = card.GetComponent<Card>();
                if (c.fullname == "I1")
                {
                    LastDeserved = slot;
                    break;
                }
            }
        }
        DoPlay();
    }

    public void DoPlay()
    {
        if (LastDeserved != null)
        {
            // If the leading seat has emptied its hand, the lead passes to the next seat in
            // PlayingSlots, wrapping to index 0, and the empty seat is dropped; this repeats until
            // a seat with cards is found or none remain.
            while (LastDeserved.Cards.Count == 0)
            {
                Slot last = LastDeserved;
                int lastindex = PlayingSlots.IndexOf(LastDeserved);
                if ((lastindex + 1) >= PlayingSlots.Count)
                {
                    LastDeserved = PlayingSlots[0];
                }
                else
                {
                    LastDeserved = PlayingSlots[lastindex + 1];
                }
                PlayingSlots.Remove(last);
                if (PlayingSlots.Count < 1)
                {
                    break;
                }
            }
        }
        PlayingSlots = new List<Slot>();
        if (LastDeserved != null)
        {
            // The order is rotated to start at the leader: with four seats and the leader at index
            // 2, seats come as 2, 3, 0, 1, and seats without cards are left out.
            var i = PlayerSlots.ToList().IndexOf(LastDeserved);
            List<Slot> PlayingSlotsFromWho = new List<Slot>();
            for (int j = i; j < PlayerSlots.Length; j++)
            {
                PlayingSlotsFromWho.Add(PlayerSlots[j]);
            }

            for (int j = 0; j < i; j++)
            {
                PlayingSlotsFromWho.Add(PlayerSlots[j]);
            }

            foreach (var playerSlot in PlayingSlotsFromWho)
            {
                if (playerSlot.Cards.Count > 0)
                {
                    PlayingSlots.Add(playerSlot);
                }
            }
        }
        else
        {
            foreach (var playerSlot in PlayerSlots)
            {
                if (playerSlot.Cards.Count > 0)
                {
                    PlayingSlots.Add(playerSlot);
                }
            }
        }

        // A single seat left with cards is the last finisher; it is appended to the ranking before
        // the results scene loads. With none left, the ranking is complete and the results load too.
        if (PlayingSlots.Count > 1)
        {
            PlayingSlotIndex = 0;
            LastDeserved = null;
            PlayingSlots[0].Play();
        }
        else
        {
            foreach (var slot in PlayingSlots)
            {
                RankList.Add(slot);
            }
            RankListString = new List<string>();
            foreach (var slot in RankList)
            {
                RankListString.Add(slot.GetName());
            }

            SceneManager.LoadScene("GameOver");
        }
    }

    public void PlayNext()
    {
        UpdateSkippable();

        // A seat whose hand is empty after its turn enters the ranking before the turn moves on.
        if (PlayingSlots[PlayingSlotIndex].Cards.Count < 1)

        {
            RankList.Add(PlayingSlots[PlayingSlotIndex]);
        }
        
        PlayingSlotIndex++;
        // Moving past the last seat in the order ends the round.
        if (PlayingSlotIndex >= PlayingSlots.Count)
        {
            StartRound();
        }
        else if (!Desk.IsAbleToPushToBin())
        {
            // When the desk cannot go to the bin, NewRound ends the round at once, while CompleteRound
            // records the first deserving seat and lets the remaining seats still play.
            if (GlobalSettings.onMate == GlobalSettings.OnMate.NewRound)
            {
                StartRound();
            }
            else if (GlobalSettings.onMate == GlobalSettings.OnMate.CompleteRound)
            {
                if (TempDeservedPlayer == null)
                {
                    this.Desk.SetTempDeservedPlayer();
                }
                PlayingSlots[PlayingSlotIndex].Play();
            }
        }
        else
        {
            PlayingSlots[PlayingSlotIndex].Play();
        }
    }

    private void UpdateSkippable()
    {
        // Skipping is offered only once this player has no cards left; otherwise the button is
        // disabled and fully transparent.
        if (GlobalSettings.thisPlayer.Cards.Count < 1)
        {
            SkipButton.interactable = true;
            SkipButton.image.color = Color.white;
        }
        else
        {
            SkipButton.interactable = false;
            SkipButton.image.color = new Color(1f, 1f, 1f, 0f);
        }
    }
    public void FlipLeast()
    {
        // Picks the packet card with the lowest world z, which ReorderZ ties to its list position.
        GameObject minCard = Cards.OrderBy(X => X.transform.position.z).First();
        Card card = minCard.GetComponent<Card>();
        card.QuickFlipAndUnlock();
    }

    void Serve(List<GameObject> selcards, Slot slot)
    {
        foreach (var item in selcards)
        {
            // Cards move from the packet into the seat one at a time, and both the packet and the
            // seat are restacked after every move.
            slot.Init();
            slot.AddCard(item, true);
            RemoveCard(item);
            slot.ReorderZ();
        }

    }

    void InitiliaseCards()
    {
        CardUtility.Initialise();

        Cards = new List<GameObject>();

        // Each suit gets values 2 through 14, which is thirteen cards, and the last argument runs
        // 0 through 12 for the same cards; four suits give the 52 cards that ServeToSlots divides.
        for (int i = 2; i < 15; i++)
        {
            AddCard(CardUtility.CreateCard("H", i, this, CardPrefab, i - 2));
        }

        for (int i = 2; i < 15; i++)
        {
            AddCard(CardUtility.CreateCard("D", i, this, CardPrefab, i - 2));
        }

        for (int i = 2; i < 15; i++)
        {
            AddCard(CardUtility.CreateCard("C", i, this, CardPrefab, i - 2));
        }

        for (int i = 2; i < 15; i++)
        {
            AddCard(CardUtility.CreateCard("I", i, this, CardPrefab, i - 2));
        }
    }
    void RandomizeCards()
    {
        Shuffle(Cards);

        ReorderZ();
    }

    void Shuffle<T>(IList<T> list)
    {
        // Fisher–Yates shuffle in place: working from the end, each position swaps with a random
        // index at or below it.
        System.Random random = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public void AddCard(GameObject card)
    {
        Card c = card.GetComponent<Card>();
        c.CurrentSlot = null;
        c.TargetSlot = null;

        // The card goes to the front of the list and the whole packet is restacked; its slot
        // references are cleared so it belongs to no seat.
        Cards.Insert(0, card);
        ReorderZ();
    }
    public void RemoveCard(GameObject card)
    {
        Cards.Remove(card);

        ReorderZ();
    }


    void ReorderZ()
    {
        for (int i = 0; i < Cards.Count; i++)
        {
            Cards[i].transform.parent = this.gameObject.transform;
            // Cards stack by list index along z: index 0 sits at -ZConstant, index 1 at
            // -2×ZConstant, and so on.
            Cards[i].transform.localPosition = new Vector3(0, 0, -((i + 1) * CardUtility.ZConstant));

            Card c = Cards[i].GetComponent<Card>();
            c.CorrectZ();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RemoveFromRank(Slot target)
    {
        if (RankList.Contains(target))
        {
            RankList.Remove(target);
        }
    }

    public void OnSkip()
    {



        RankListString = new List<string>();
        foreach (var slot in RankList)
        {
            RankListString.Add(slot.GetName());
        }
        // Placeholder entries pad the names from the ranking's count through 4 inclusive; with two
        // ranked seats, three placeholders are added, for five entries.
        for (int i = RankList.Count; i <= 4; i++)
        {
            RankListString.Add("Unknown (Game is skipped)");
        }


        SceneManager.LoadScene("GameOver");
    }
}
