/*
 * Keeps a pile of card GameObjects on the table and lays it out by slot kind: a player's hand, a
 * computer player's hand, the shared desk where a trick is played, or a group that borrows cards
 * for a moment. AddCard takes a card from the slot that holds it and lays out both piles again,
 * while AddCardWithtransition animates the card first and adds it when it arrives. A computer hand
 * picks a card in TakeBestCard, throws it to the desk through GlobalSettings.thePacket, and then
 * schedules the next turn. When a trick is complete, the desk either discards its cards or sends
 * them to the slot that played the highest card of the led group. That group is then recorded as a
 * bad choice for the winning slot. Start, or Init, must run before any cards are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

[System.Serializable]
public class Slot : MonoBehaviour
{
    public GameObject CardPrefab;
    /// <summary>
    /// When set, IsRemovable and IsAbleToPushToBin return true without checking any rule.
    /// </summary>
    public bool IgnoreCriteria;

    /// <summary>
    /// Card groups this slot has won a trick with; TakeBestCard avoids leading them, and
    /// AddBadChoice stores each group only once.
    /// </summary>
    private List<string> BadChoices = new List<string>();

    public enum SlotKind
    {
        None,
        PlayerSlot,
        FinalSlot,
        DeskSlot,
        OpenedPacket,
        GroupSlot,
        ComputerPlayerSlot
    }

    public SlotKind SlotType;
    List<CardUtility.MatchState> AcceptanceCriteria;

    List<CardUtility.MatchState> RemoveCriteria;
    /// <summary>
    /// Cards are kept in the order they were added; the layout methods sort by world z instead, and
    /// the last card added has the lowest z.
    /// </summary>
    public List<GameObject> Cards;

    Vector3 Position;
    /// <summary>
    /// Lets Init and Unity's own Start both run without the second call resetting anything.
    /// </summary>
    bool bInitialised = false;

    float XGrowMuiltiplies = 1;

    public string GetName()
    {
        return this.name;
    }


    // Use this for initialization
    void Start ()
    {
        // Returning early keeps a second call from replacing Cards with an empty list and losing
        // cards already added.
        if (bInitialised)
        {
            return;
        }
        Cards = new List<GameObject>();

        Position = this.gameObject.transform.position;
        if (SlotType == SlotKind.DeskSlot)
        {
            this.AcceptanceCriteria = new List<CardUtility.MatchState>() { CardUtility.MatchState.None } ;
            this.RemoveCriteria     = new List<CardUtility.MatchState>() { CardUtility.MatchState.SameSymbol };
        }
        else if (SlotType == SlotKind.PlayerSlot || SlotType == SlotKind.ComputerPlayerSlot)
        {
            this.AcceptanceCriteria = new List<CardUtility.MatchState>() { CardUtility.MatchState.None };
            this.RemoveCriteria = new List<CardUtility.MatchState>() { CardUtility.MatchState.SameSymbol }
            ;
        }
        else
        {
            this.AcceptanceCriteria = new List<CardUtility.MatchState>() { CardUtility.MatchState.None };
            this.RemoveCriteria = new List<CardUtility.MatchState>() { CardUtility.MatchState.None }
            ;
        }
        // These values scale the horizontal spacing in CorrectXForAllToHorizondal; every other
        // slot kind keeps 1.
        if (SlotType == SlotKind.DeskSlot)
        {
            XGrowMuiltiplies = 2;
        }
        if (SlotType == SlotKind.PlayerSlot)
        {
            XGrowMuiltiplies = 1.3f;
        }
        if (SlotType == SlotKind.ComputerPlayerSlot)
        {
            XGrowMuiltiplies = 0.3f;
        }

        bInitialised = true;
	}

    /// <summary>
    /// Lets other code initialise the slot and add cards before Unity calls Start, which then does
    /// nothing.
    /// </summary>
    public void Init()
    {
        this.Start();
    }

    public void AddCard(GameObject card, bool reorderZ = true)
    {
        var refCard = card.GetComponent<Card>();
        // Removing the card from its old slot first lays that pile out again, so no gap is left
        // behind.
        if (refCard.CurrentSlot != null)
        { 
            refCard.CurrentSlot.RemoveCard(card);
        }
        // A group slot only borrows the card: it saves the card's position for UnTakeFromGroup and
        // leaves CurrentSlot pointing at the owning slot.
        if (SlotType == SlotKind.GroupSlot)
        {
            refCard.backupPosition= card.transform.position;
        }
        else
        {
            // PreviousSlot keeps the slot the card was played from; PushToBin and
            // PushToDeservedPlayer read it to find who played the winning card.
            refCard.PreviousSlot = refCard.CurrentSlot;
            refCard.CurrentSlot = this;
            refCard.TargetSlot = null;
        }

        Cards.Add(card);
        // Passing false skips the layout, as UnTakeFromGroup does while it moves several cards.
        if (reorderZ)
        {
            ReorderZ();
        }

        GlobalSettings.thePacket.audioAddCard.Play();
    }

    /// <summary>
    /// Starts this slot's turn by unlocking every card so a person can pick one; a computer hand
    /// throws a card at once.
    /// </summary>
    public void Play()
    {
        this.UnlockSlot();
        if (this.SlotType== SlotKind.ComputerPlayerSlot)
        {
             AutoThrow();
        }

    }

    public void UnlockSlot()
    {
        foreach (var card in Cards)
        { 
              card.GetComponent<Card>().IsLocked=false;
        }
    }

    public void LockSlot()
    {
        foreach (var card in Cards)
        {
            card.GetComponent<Card>().IsLocked = true;
        }
    }

    public void AutoThrow()
    {

        var cardToPlay = TakeBestCard();
        // The next turn is scheduled only after the animation onto the desk has finished.
        Card.CallbackAfterAnimeffect throwDone = () =>
        {
            PlayNext();
        };
        GlobalSettings.thePacket.Desk.AddCardWithtransition(cardToPlay.gameObject, throwDone);

    }

    private Card TakeBestCard()
    {
        // This is a lazy query over Cards, so it is evaluated again each time it is used below.
        var cards = Cards.Select(X => X.GetComponent<Card>());
        // The first play of the game must be the card named I1, the same rule IsRemovable applies;
        // First throws if this hand does not hold it.
        if (GlobalSettings.FirstPlay)
        { 
            GlobalSettings.FirstPlay = false;
            return cards.First(X => X.fullname=="I1");
        }
        IEnumerable<Card> filteredCards = null;
        // Removes the oldest bad choice until at least one card lies outside the bad groups. With
        // BadChoices [A, B] and a hand holding only B cards, A is removed first and then B.
        while ((filteredCards == null) || (filteredCards.Count()<1))
        {
             filteredCards = cards.Where(X => !BadChoices.Contains(X.CardGroup));
             if (filteredCards.Count()<1)
             {
                 BadChoices.Remove(BadChoices.First());
             }
        }

       
        // While a trick is under way, the hand must follow the group of the desk's first card if
        // it can.
        if (GlobalSettings.thePacket.Desk.Cards.Count > 0)
        {
            string ExpectedSymbol = GlobalSettings.thePacket.Desk.Cards.First().GetComponent<Card>().CardGroup;
            if (cards.Any(X => X.CardGroup == ExpectedSymbol))
             {

                // get a biggest card which has expected symbol;
                return cards.Where(X => X.CardGroup == ExpectedSymbol).OrderBy(X => X.CardNum==1?15:X.CardNum).Last();
             }
            else
            {

                // The ranking maps CardNum 1 to 15, so an ace outranks every other card, and Last
                // picks the highest. From cards 1, 9 and 12, it picks the 1.
                return filteredCards.OrderBy(X => X.CardNum==1?15:X.CardNum).Last();
            }
        }
        return filteredCards.OrderBy(X => X.CardNum==1?15:X.CardNum).Last();

    }

    /// <summary>
    /// Waits two seconds before passing the turn on. Invoke finds _PlayNext by its name, so
    /// renaming that method breaks this call.
    /// </summary>
    public void PlayNext()
    {
        this.Invoke("_PlayNext", 2);
    }

    void _PlayNext()
    {
        GlobalSettings.thePacket.PlayNext();
     
    }

    public void AddCardWithtransition( GameObject card, Card.CallbackAfterAnimeffect cback=null)
    {
        Card.CallbackAfterAnimeffect addCard = () =>
        {
            AddCard(card, true);

            if (cback != null)
            {
                cback();
            }
        };

        // GetFuturePos is read before AddCard runs, so it uses the index the new card will take.
        Vector3 FuturePos = this.GetFuturePos();
        var refCard = card.GetComponent<Card>();
        // Setting the final z before the move keeps the card drawn at its destination depth during
        // the animation.
        card.transform.position= new Vector3(card.transform.position.x, card.transform.position.y, FuturePos.z);

        refCard.MakeTransition(FuturePos, addCard);

    }

  
    public void RemoveCard(GameObject card )
    {
        Cards.Remove(card);
        ReorderZ();
    }

    public void ReorderZ()
    {
        
        // located the new card into the right position;
        if (SlotType == SlotKind.GroupSlot)
        {
                for (int i = 0; i < Cards.Count; i++)
                {
                    Cards[i].transform.parent = this.gameObject.transform;

                    // Group cards step down by YGrowConst and back by ZConstant; the third card
                    // (i=2) goes to y = -2*YGrowConst and z = -3*ZConstant.
                    Cards[i].transform.localPosition = new Vector3(0, 0 - i * CardUtility.YGrowConst, -((i + 1) * CardUtility.ZConstant)); //move to beginning of its own slot
                    Cards[i].GetComponent<Card>().CorrectZ();

                }

        }
        else if ((SlotType == SlotKind.DeskSlot) || (SlotType == SlotKind.PlayerSlot)
            || (SlotType == SlotKind.ComputerPlayerSlot))
        {
                for (int i = 0; i < Cards.Count; i++)
                {
                    Cards[i].transform.parent = this.gameObject.transform;
                // Each later card sits one unit lower in z than the one before it.
                Cards[i].transform.localPosition = new Vector3(0, 0, -(i+1)); //move to beginning of its own slot
                    Cards[i].GetComponent<Card>().CorrectZ();

                }

            // The player hand and the desk show their faces; a computer hand turns any face-up
            // card back over and locks it.
            if ((SlotType == SlotKind.PlayerSlot) || (SlotType == SlotKind.DeskSlot))
            {
                CorrectXForAllToHorizondal();
                for (int i = 0; i < Cards.Count; i++)
                {
                    Cards[i].GetComponent<Card>().QuickFlipAndUnlock();

                }
            }
            else
            {
                CorrectXForAllToHorizondal();
                for (int i = 0; i < Cards.Count; i++)
                {
                    Card cardComponent = Cards[i].GetComponent<Card>();
                    if (cardComponent.IsFlipped)
                    {
                        cardComponent.QuickFlipBackAndlock();
                    }

                }

            }
            }
    }

    void CorrectLeastOpenpacketCardX()
    {
        var cardGameObjects = Cards.OrderBy(X => X.transform.position.z).ToList();
        // Shifts at most three of the lowest-z cards to the left in steps of XGrowConst and keeps
        // their y and z.
        for (int i = 0; i < Math.Min(3, cardGameObjects.Count); i++)
        {
            Vector3 pos = cardGameObjects[i].transform.localPosition;
            cardGameObjects[i].transform.localPosition = new Vector3(-i*(CardUtility.XGrowConst), pos.y, pos.z);
        }
    }

    void CorrectXForAllToHorizondal()
    {
        List<float> IndexList = new List<float>();
        var cardGameObjects = Cards.OrderBy(X => X.transform.position.z).ToList();
        // Builds offsets around zero: [-1,0,1] for 3 cards and [-2,-1,0,1] for 4, so an even hand
        // sits half a step off centre. With no cards, the list is [0] and nothing is moved.
        if (Cards.Count%2 == 0)
        {
            for (int i = Cards.Count/2; i >= 0; i--)
            {
                IndexList.Add(-i);
            }
            for (int i = 1; i < Cards.Count/2; i++)
            {
                IndexList.Add(i);
            }
        }
        else
        {
            for (int i = Cards.Count/2; i >= 0; i--)
            {
                IndexList.Add(-i);
            }
            for (int i = 1; i <= Cards.Count/2; i++)
            {
                IndexList.Add(i);
            }
        }

        for (int i = 0; i < cardGameObjects.Count; i++)
        {
            Vector3 pos = cardGameObjects[i].transform.localPosition;
            // The negation puts the lowest-z card, the last one added, at the largest x. With 3
            // cards and spacing s, x runs s, 0, -s.
            cardGameObjects[i].transform.localPosition = new Vector3((-1)*(IndexList[i]*(CardUtility.XGrowConst *XGrowMuiltiplies)), pos.y, pos.z);
        }
    }

    public void FlipLeast(bool quick=false)
    {
 
        // The lowest-z card is the top of the pile; an empty slot does nothing.
        var cardGameObj = Cards.OrderBy(X => X.transform.position.z).FirstOrDefault();

        if (cardGameObj== null)
        {
            return;
        }
        var card = cardGameObj.GetComponent<Card>();
        if (!quick)
        {
            card.FlipAndUnlock();
        }
        else
        {
            card.QuickFlipAndUnlock();
        }
    }





    public UnityEngine.Vector3 GetFuturePos()
    {
        Vector3 ret = this.gameObject.transform.position;
        if (SlotType== SlotKind.GroupSlot)
        {
            // The z of -Cards.Count matches what ReorderZ gives the card after it is added; with 2
            // cards already here, the next card goes to z -2.
            return new Vector3(ret.x, ret.y - Cards.Count * CardUtility.YGrowConst,  -Cards.Count);
        }
        return new Vector3(ret.x, ret.y, -Cards.Count);
    }

    public void TakeToGroup(Card card, Slot source)
    {
        // On a group slot, AddCard saves backupPosition and leaves CurrentSlot alone, so the card
        // still belongs to its owning slot.
        AddCard(card.gameObject, true);
 

    }

    public void UnTakeFromGroup()
    {
        foreach (var gameCard in Cards)
        {

            var card = gameCard.GetComponent<Card>();

            // Because CurrentSlot still names the owner, AddCard removes the card from the owner's
            // list and appends it again without a layout.
            card.CurrentSlot.AddCard(card.gameObject, false);

            card.gameObject.transform.parent = card.CurrentSlot.transform;

            card.MakeTransition(card.backupPosition);

        }
        // Cards is cleared after the loop, since changing a list while enumerating it throws.
        Cards = new List<GameObject>();
    }

    public void TakeFromGroup( Slot targetSlot)
    {
        foreach (var gameCard in Cards)
        {

            var card = gameCard.GetComponent<Card>();
            // Each card's owning slot schedules PlayNext before the card moves to targetSlot.
            card.CurrentSlot.PlayNext();
            targetSlot.AddCard(gameCard);

        }
        Cards = new List<GameObject>();
    }

    public bool IsAcceptable(Card card)
    {

            // Decides by the rules of the slot the card is leaving, not this slot; IsRemovable
            // throws unless that slot is a player hand or has IgnoreCriteria set.
            if (card.CurrentSlot.IsRemovable(card))
            {
                return true;
            }
        return false;
    }

    bool IsRemovable(Card card)
    {
        if (this.IgnoreCriteria)
        {
            return true;

        }
        if (this.SlotType == SlotKind.PlayerSlot)
        {
            // During the first play only I1 may leave a player hand, and accepting it also clears
            // FirstPlay.
            if (GlobalSettings.FirstPlay)
            {
                if (card.fullname == "I1")
                {
                    GlobalSettings.FirstPlay = false;

                    return true;
                }
                else
                {
                    return false;
                }

            }
            // An empty desk means this card leads the trick, so any card is allowed.
            if ((GlobalSettings.thePacket.Desk.Cards.Count == 0))
            {
                return true;
            }
            string ExpectedSymbol  = GlobalSettings.thePacket.Desk.Cards.First().GetComponent<Card>().CardGroup;

            // If the desk was led with group A and this hand holds any A card, only an A card may
            // be played; a hand with no A card may play anything.
            if (Cards.Any(X => X.GetComponent<Card>().CardGroup == ExpectedSymbol))
            { 
                // If A player has expected symbol, other cards can not be played
                if (card.CardGroup != ExpectedSymbol)
                {

                    return false;
                }
            }

            return true;
        }
        throw new Exception("Calling this method is not allowed");

    }

    public bool IsAbleToPushToBin()
    {
        if(this.IgnoreCriteria)
        {
            return true;

        }
        if (this.SlotType == SlotKind.DeskSlot)
        {
            // All desk cards must share the group of the first one; the desk needs at least one
            // card, because FirstOrDefault gives null when it is empty.
            var lastCard = Cards.FirstOrDefault().GetComponent<Card>();
            return !Cards.Any(X => X.GetComponent<Card>().CardGroup != lastCard.CardGroup);
        }

        throw new Exception("Calling this method is not allowed");

    }

    public void PushToBin()
    {

        // The highest card by the ace-high ranking decides LastDeserved through the slot that card
        // was played from.
        var deservedCard = Cards.OrderBy(X => X.GetComponent<Card>().CardNum==1?15:X.GetComponent<Card>().CardNum).Last().GetComponent<Card>();
        GlobalSettings.thePacket.LastDeserved = deservedCard.PreviousSlot;

        foreach (var gameCard in Cards)
        {

            var card = gameCard.GetComponent<Card>();
            card.ThrowOut();

        }
        Cards = new List<GameObject>();
        GlobalSettings.thePacket.audioThrow.Play();
    }

    public void PushToDeservedPlayer()
    {


        var refCard = Cards.First().GetComponent<Card>();
        // Only cards of the led group can win. From a 7 and a 12 of the led group plus an
        // off-group 1, the 12 wins.
        var deservedCard = Cards.Where(X => X.GetComponent<Card>().CardGroup == refCard.CardGroup)
            .OrderBy(X => X.GetComponent<Card>().CardNum ==1?15:X.GetComponent<Card>().CardNum).Last().GetComponent<Card>();

        // The list is copied and Cards emptied first, because each move removes its card from its
        // current slot.
        List<GameObject> removingCards = new List<GameObject>();
        foreach (var card in Cards)
        {
            removingCards.Add(card);
        }
        Cards = new List<GameObject>();

        var deservedPlayer = deservedCard.PreviousSlot;
        if (deservedPlayer == GlobalSettings.thisPlayer)
        {
            GlobalSettings.thePacket.audioReturnPlayer.Play();
        }
        else
        {
            GlobalSettings.thePacket.audioReturnOthers.Play();
        }

        // The winning slot records the group as a bad choice, so its TakeBestCard avoids leading
        // that group later.
        deservedCard.PreviousSlot.AddBadChoice(deservedCard.CardGroup);
        GlobalSettings.thePacket.LastDeserved = deservedPlayer;

        // The next round starts once the last of the cards has reached the winner.
        int arrived = 0;
        foreach (var gameCard in removingCards)
        {
            // arrived counts finished animations, so DoPlay runs only once, after the last card
            // arrives.
            deservedPlayer.AddCardWithtransition(gameCard, () => { if (++arrived == removingCards.Count) GlobalSettings.thePacket.DoPlay(); });
        }

      // This runs straight away, before the animations finish.
      GlobalSettings.thePacket.RemoveFromRank(deservedPlayer); 

    }

    /// <summary>
    /// Picks the winner by the same rule as PushToDeservedPlayer but only stores it, so
    /// PushToTempDeservedPlayer can move the cards later.
    /// </summary>
    public void SetTempDeservedPlayer()
    {


        var refCard = Cards.First().GetComponent<Card>();
        var deservedCard = Cards.Where(X => X.GetComponent<Card>().CardGroup == refCard.CardGroup)
            .OrderBy(X => X.GetComponent<Card>().CardNum == 1 ? 15 : X.GetComponent<Card>().CardNum).Last().GetComponent<Card>();

        var deservedPlayer = deservedCard.PreviousSlot;
        GlobalSettings.thePacket.TempDeservedPlayer = deservedPlayer;

        deservedCard.PreviousSlot.AddBadChoice(deservedCard.CardGroup);

    }

    /// <summary>
    /// Must follow SetTempDeservedPlayer, which sets the target slot and has already recorded the
    /// bad choice.
    /// </summary>
    public void PushToTempDeservedPlayer()
    {


        List<GameObject> removingCards = new List<GameObject>();
        foreach (var card in Cards)
        {
            removingCards.Add(card);
        }
        Cards = new List<GameObject>();
    
        if (GlobalSettings.thePacket.TempDeservedPlayer == GlobalSettings.thisPlayer)
        {
            GlobalSettings.thePacket.audioReturnPlayer.Play();
        }
        else
        {
            GlobalSettings.thePacket.audioReturnOthers.Play();
        }


        GlobalSettings.thePacket.LastDeserved = GlobalSettings.thePacket.TempDeservedPlayer;

        // The next round starts once the last of the cards has reached the winner.
        int arrived = 0;
        foreach (var gameCard in removingCards)
        {
            GlobalSettings.thePacket.TempDeservedPlayer.AddCardWithtransition(gameCard, () => { if (++arrived == removingCards.Count) GlobalSettings.thePacket.DoPlay(); });
        }


        GlobalSettings.thePacket.RemoveFromRank(GlobalSettings.thePacket.TempDeservedPlayer);

    }



    #region Private Getter and Setter
    



    /// <summary>
    /// This method is private, yet other Slot objects call it, which C# allows within the same
    /// class.
    /// </summary>
    void AddBadChoice(string cardGroup)
    {
        if (this.BadChoices.Contains(cardGroup))
        {
            return;
        }
        this.BadChoices.Add(cardGroup);
    }

    // Update is called once per frame
    void Update ()
    {      
	}

    void CheckWon()
    {
    }

   
    void LockAll()
    {
        foreach (var card in Cards)
        {
            card.GetComponent<Card>().IsLocked = true;
        }
    }
    void UnlockLeast()
    {
        // Unlocks only the lowest-z card and does nothing when the slot is empty.
        var cardGameObject = Cards.OrderBy(X => X.transform.position.z).FirstOrDefault();   
 
        if (cardGameObject == null)
        {
            return;
        }
        var card = cardGameObject.GetComponent<Card>();
        card.IsLocked = false;

    }
    #endregion Private Getter and Setter

 
}
