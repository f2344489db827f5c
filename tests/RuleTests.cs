/*
 * Checks single rules by building exact table states: Clear sends every card back to the packet,
 * Give and Play move named cards, and the desk's methods are then called directly. Seat(i) here
 * indexes PlayerSlots absolutely, unlike Table.Seat, which counts from the leader.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    static Slot Seat(int index)
    {
        return Table.Packet.PlayerSlots[index];
    }

    static string Desk()
    {
        return string.Join(" ", Table.Hand(Table.Packet.Desk));
    }

    [Fact]
    public void YourFirstPlayIsI1ThenYouFollowTheLedSuitWhenYouCan()
    {
        Table.NewGame();
        Table.Clear();
        Slot desk = Table.Packet.Desk;
        Table.Give(Table.You, "I1 H2 C3");
        GlobalSettings.FirstPlay = true;
        Assert.False(desk.IsAcceptable(Table.Card("H2")));
        Assert.True(desk.IsAcceptable(Table.Card("I1")));
        // The accepted I1 check itself clears FirstPlay, so C3 is then accepted on the empty desk.
        Assert.False(GlobalSettings.FirstPlay);
        Assert.True(desk.IsAcceptable(Table.Card("C3")));
        Table.Play(Seat(1), "H9");
        // Seat 1 led a heart and you hold H2, so your club is refused until H2 is handed away.
        Assert.False(desk.IsAcceptable(Table.Card("C3")));
        Assert.True(desk.IsAcceptable(Table.Card("H2")));
        Table.Give(Seat(2), "H2");
        Assert.True(desk.IsAcceptable(Table.Card("C3")));
        Table.Give(Seat(3), "D4");
        // D4 is held by seat 3, not by you, and asking the desk about it throws.
        Assert.Throws<Exception>(() => desk.IsAcceptable(Table.Card("D4")));
    }

    [Fact]
    public void ComputerPlaysI1FirstThenTheHighestOfTheLedSuitElseOfASuitItHasNotLostWith()
    {
        Table.NewGame();
        Slot west = Seat(1);
        Func<string, string, string> throwCard = (led, hand) =>
        {
            Table.Clear();
            if (led.Length > 0)
            {
                Table.Play(Seat(2), led);
            }
            Table.Give(west, hand);
            west.AutoThrow();
            Table.Frames(0.2f);
            return Table.Packet.Desk.Cards.Last().GetComponent<Card>().fullname;
        };
        GlobalSettings.FirstPlay = true;
        Assert.Equal("I1", throwCard("", "H13 I1"));
        Assert.Equal("H1", throwCard("H5", "H2 H1 H13 C13"));
        Table.Clear();
        Table.Play(west, "C12");
        // After SetTempDeservedPlayer marks west's C12, west avoids clubs while it has another
        // suit, even across the Clear inside throwCard: it plays D9 over C13 whether or not H5 was
        // led, and C13 only from an all-club hand.
        Table.Packet.Desk.SetTempDeservedPlayer();
        Assert.Equal("D9", throwCard("H5", "C13 D9"));
        Assert.Equal("D9", throwCard("", "C13 D9"));
        Assert.Equal("C13", throwCard("H5", "C2 C13"));
    }

    [Fact]
    public void TheDeskIsThrownOutWhenAllFollowedElseGoesToTheHighestOfTheLedSuit()
    {
        Table.NewGame();
        Table.Clear();
        Slot desk = Table.Packet.Desk;
        Table.Play(Seat(1), "H5");
        Table.Play(Seat(2), "H1");
        Table.Play(Seat(3), "H13");
        // Every card followed the led heart, so the desk goes to the bin and LastDeserved becomes
        // seat 2, whose H1 was the highest.
        Assert.True(desk.IsAbleToPushToBin());
        desk.PushToBin();
        Assert.Same(Seat(2), Table.Packet.LastDeserved);
        Table.Frames(0.5f);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Card>(), card => card.fullname == "H1");
        Assert.Throws<Exception>(() => Seat(1).IsAbleToPushToBin());

        Table.Play(Seat(1), "C5");
        Table.Play(Table.You, "C9");
        Table.Play(Seat(2), "D1");
        // D1 breaks the led club suit, so the desk is not binned and instead goes to you, the
        // holder of the highest club, C9.
        Assert.False(desk.IsAbleToPushToBin());
        Table.Packet.RankList.Add(Table.You);
        Table.Give(Seat(3), "D2");
        desk.PushToDeservedPlayer();
        Assert.Same(Table.You, Table.Packet.LastDeserved);
        Table.Frames(0.5f);
        Assert.Equal(new[] { "C5", "C9", "D1" }, Table.Hand(Table.You).OrderBy(card => card));
        // You were ranked with an empty hand; taking C5, C9 and D1 back removes you from RankList.
        Assert.Empty(Table.Packet.RankList);
    }

    [Fact]
    public void DoPlayPassesTheLeadPastEmptyHandsAndEndsTheGameWithOneSeatLeft()
    {
        Table.NewGame();
        Table.Clear();
        Table.Give(Seat(2), "C3");
        Table.Give(Table.You, "C4");
        Table.Packet.LastDeserved = Seat(1);
        GlobalSettings.FirstPlay = false;
        // Seat 1, the LastDeserved, has no cards, so the lead passes to seat 2, which plays C3.
        Table.Packet.DoPlay();
        Table.Frames(0.5f);
        Assert.Equal("C3", Desk());
        Assert.Same(Seat(2), Table.Card("C3").PreviousSlot);

        Table.Packet.RankList.AddRange(new[] { Seat(1), Seat(2), Seat(3) });
        // With three seats ranked, DoPlay ends the game within 0.04 s and places you fourth.
        Table.Packet.DoPlay();
        Table.Frames(0.04f);
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal("4.You", Table.Find<Text>("Forth").text);
    }

    [Fact]
    public void MatchCardSetsTheFlagsThatHold()
    {
        Func<string, int, Card> card = (group, number) =>
        {
            Card made = new GameObject(group + number).AddComponent<Card>();
            made.CardGroup = group;
            made.CardNum = number;
            return made;
        };
        // H5 then H6 gives same suit, the first card one below, and same colour; I6 then C5 gives
        // the first card one above and same colour; C5 then D5 gives same number and opposite
        // colour.
        Assert.Equal(CardUtility.MatchState.None | CardUtility.MatchState.SameSymbol | CardUtility.MatchState.ImmediateSmall | CardUtility.MatchState.SameColor,
            CardUtility.MatchCard(card("H", 5), card("H", 6)));
        Assert.Equal(CardUtility.MatchState.None | CardUtility.MatchState.ImmdeiateLarge | CardUtility.MatchState.SameColor,
            CardUtility.MatchCard(card("I", 6), card("C", 5)));
        Assert.Equal(CardUtility.MatchState.None | CardUtility.MatchState.SameNumber | CardUtility.MatchState.OppositeColor,
            CardUtility.MatchCard(card("C", 5), card("D", 5)));
    }

    [Theory]
    [InlineData("H", 2, 0)]
    [InlineData("D", 5, 13)]
    [InlineData("C", 14, 50)]
    [InlineData("I", 14, 51)]
    [InlineData("X", 9, 0)]
    public void GetSpriteNameLaysOutFourSuitsPerNumber(string type, int num, int expected)
    {
        // The index is (num − 2) × 4 plus 0 for H, 1 for D, 2 for C and 3 for I: D5 gives 3 × 4 +
        // 1 = 13 and C14 gives 12 × 4 + 2 = 50, while X9 gives 0.
        Assert.Equal(expected, CardUtility.GetSpriteName(type, num));
    }
}
