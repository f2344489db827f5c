/*
 * Static card helpers. Initialise loads the face and background sprite arrays that CreateCard and
 * UpdateCard index, so it must run before either. CreateCard builds a locked, unflipped card under
 * the packet; UpdateCard rebuilds a card from a saved CardState into the desk or a player slot.
 * Both find the sprite and Texts rows through GetSpriteName, and MatchCard compares two cards'
 * group letter, number and colour into MatchState flags.
 */
using System;

using UnityEngine;

public class CardUtility
{

    private static float NonFlippedPostionZ = -3f;
    public static float ZConstant = 1f;
    public static float YGrowConst = 0.8f;
    public static float XGrowConst = 0.8f;


    [FlagsAttribute]
    public enum MatchState
    {
        /// <summary>
        /// Every MatchCard result contains this bit plus either SameColor or OppositeColor, so a
        /// result never equals None alone.
        /// </summary>
        None = 1,//0b00000001,
        SameSymbol = 2,//0b00000010,
        SameColor = 4,//0b00000100,
        SameNumber = 8,//0b00001000,
        OppositeColor = 16,//0b00010000,
        /// <summary>
        /// Set when the target's number is one more than the source's.
        /// </summary>
        ImmediateSmall = 32,//0b00100000,
        /// <summary>
        /// Set when the target's number is one less than the source's.
        /// </summary>
        ImmdeiateLarge = 64,//0b01000000
    };
    public enum CardParent
    {
        None,
        Slot,
        Packet,
        OpenedPacket,
        PlayerSlot,
        Desk
    }
    /// <summary>
    /// Filled by Initialise; indexes follow the order Resources.LoadAll returns.
    /// </summary>
    private static Sprite[] cardSprites;
    private static Sprite[] cardbgSprites;

    public static void Initialise()
    {
        cardSprites = Resources.LoadAll<Sprite>("Sprites/Card");
        cardbgSprites = Resources.LoadAll<Sprite>("Sprites/Cardbg");
    }

    public static GameObject CreateCard(string Type, int Num, Packet slot, GameObject CardPrefab, int z)
    {
        // Num arrives with the ace as 14; the CardNum stored below turns 14 into 1.
        int spriteNum = GetSpriteName(Type, Num);

        GameObject CardObj = GameObject.Instantiate(CardPrefab, slot.transform.position, slot.transform.rotation);
           
        CardObj.transform.parent = slot.transform;
        Card card = CardObj.GetComponent<Card>();
        card.PacketSlot = slot;
        card.BackSide = cardSprites[spriteNum];
        // The background comes from the saved BgIndex, the same index the colour settings screen
        // stores.
        card.FrontSide = cardbgSprites[GlobalSettings.BgIndex];
        var front = CardObj.transform.FindChild("Front");
        var back = CardObj.transform.FindChild("Back");

        var yearTransform = CardObj.transform.FindChild("Year");
        var paragraphTransform = CardObj.transform.FindChild("Paragraph");
        // TextColl rows share the sprite index: column 0 goes to Year, column 1 to Paragraph.
        yearTransform.gameObject.GetComponent<TextMesh>().text = Texts.TextColl[spriteNum, 0];
        paragraphTransform.gameObject.GetComponent<TextMesh>().text = Texts.TextColl[spriteNum, 1];

        

        card.FrontObj = front.gameObject;
        front.gameObject.GetComponent<SpriteRenderer>().sprite = card.FrontSide;
        back.gameObject.GetComponent<SpriteRenderer>().sprite = card.BackSide;
        card.IsFlipped = false;
        card.IsLocked = true;
        if (Num == 14)
        {
            card.CardNum = 1;
        }
        else
        {
            card.CardNum = Num;
        }
        card.CardGroup = Type;
        card.fullname = card.CardGroup + card.CardNum;
        return CardObj;
    }
    public static void UpdateCard(CardState state, GameObject CardPrefab)
    {
        // Reverses CreateCard's ace mapping, turning CardNum 1 back into 14 so GetSpriteName
        // returns the same index.
        var Num = state.card.CardNum == 1 ? 14 : state.card.CardNum;
         var Type =state.card.CardGroup;
        int spriteNum = GetSpriteName(Type, Num);


        GameObject CardObj = GameObject.Instantiate(CardPrefab, state.position, state.rotation);

        Card card = CardObj.GetComponent<Card>();

        Slot s = null;

        //grab back prefered settings
        card.IsFlipped = state.card.IsFlipped;
        card.IsLocked = state.card.IsLocked;

        
        // Desk cards are parented to the desk and get PreviousSlot from slotnum, the seat that
        // played them. Any other slot kind leaves s null, so the card stays unparented and is
        // inserted at the front of the packet's Cards.
        if (state.slot == Slot.SlotKind.DeskSlot)
        {
            s = GlobalSettings.thePacket.Desk;
            CardObj.transform.parent = s.transform;
            card.CurrentSlot = s;
            card.PreviousSlot = GlobalSettings.thePacket.PlayerSlots[state.slotnum];
        }
        else if (state.slot == Slot.SlotKind.PlayerSlot)
        {
            s = GlobalSettings.thePacket.PlayerSlots[state.slotnum];
            CardObj.transform.parent = s.transform;
            card.CurrentSlot = s;
        }

        card.BackSide = cardSprites[spriteNum];
        card.FrontSide = cardbgSprites[GlobalSettings.BgIndex];
        var front = CardObj.transform.FindChild("Front");
        var back = CardObj.transform.FindChild("Back");

        var yearTransform = CardObj.transform.FindChild("Year");
        var paragraphTransform = CardObj.transform.FindChild("Paragraph");
        yearTransform.gameObject.GetComponent<TextMesh>().text = Texts.TextColl[spriteNum, 0];
        paragraphTransform.gameObject.GetComponent<TextMesh>().text = Texts.TextColl[spriteNum, 1];

        card.FrontObj = front.gameObject;
        front.gameObject.GetComponent<SpriteRenderer>().sprite = card.FrontSide;
        back.gameObject.GetComponent<SpriteRenderer>().sprite = card.BackSide;
        if (Num == 14)
        {
            card.CardNum = 1;
        }
        else
        {
            card.CardNum = Num;
        }
        card.CardGroup = Type;
        card.fullname = card.CardGroup + card.CardNum;
        card.PacketSlot = GlobalSettings.thePacket;
        if (s != null)
        {
            s.Cards.Add(CardObj);
            
        }
        else
        {
            GlobalSettings.thePacket.Cards.Insert(0,CardObj);
        }
    }

    public static int GetSpriteName(string Type, int num)
    {
        // The index is (num − 2) × 4 plus a group offset of H 0, D 1, C 2, I 3. For example, ("D",
        // 14) gives 12 × 4 + 1 = 49, and numbers 2 to 14 span 0 to 51. An unknown letter returns
        // 0.
        int spriteNum=0;
        switch (Type)
        {
            case "H":
                 spriteNum = (num-2) * 4;
                break;
            case "D":
                 spriteNum = (num - 2) * 4 +1;
                break;
            case "C":
                 spriteNum = (num - 2) * 4+2;
                break;
            case "I":
                 spriteNum = (num - 2) * 4+3;
                break;
        }
        return spriteNum;
    }
    public static MatchState MatchCard(Card cardSource, Card cardTarget)
    {
        MatchState state = MatchState.None;
        if (cardSource.CardGroup == cardTarget.CardGroup)
        {
            state |= MatchState.SameSymbol;
        }
        if (cardSource.CardNum == cardTarget.CardNum)
        {
            state |= MatchState.SameNumber;
        }
        // The ace is stored as 1, so it sits next to 2: a source ace with a target 2 gives
        // difference 1 and ImmediateSmall. Source H5 with target D6 yields None | ImmediateSmall |
        // SameColor = 37.
        int difference = cardTarget.CardNum - cardSource.CardNum;
        if (difference == -1)
        {
            state |= MatchState.ImmdeiateLarge;
        }
        if (difference == 1)
        {
            state |= MatchState.ImmediateSmall;
        }
        bool bColor = _MathColor(cardSource, cardTarget);
        if (bColor)
        {
            state |= MatchState.SameColor;
        }
        else
        {
            state |= MatchState.OppositeColor;
        }

        return state;
    }

    /// <summary>
    /// Returns trues if cards have the same color
    /// else false.
    /// </summary>
    /// <param name="cardSource"></param>
    /// <param name="cardTarget"></param>
    /// <returns></returns>
    static bool _MathColor(Card cardSource, Card cardTarget)
    {
        if ((cardSource.CardGroup == "H") || (cardSource.CardGroup == "D"))
        {
            if ((cardTarget.CardGroup == "H") || (cardTarget.CardGroup == "D"))
            {
                return true;
            }

        }
        if ((cardSource.CardGroup == "I") || (cardSource.CardGroup == "C"))
        {
            if ((cardTarget.CardGroup == "I") || (cardTarget.CardGroup == "C"))
            {
                return true;
            }

        }
        return false;
    }
}
