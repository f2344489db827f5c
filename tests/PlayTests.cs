/*
 * Plays whole games through the Table harness: Deal rigs the hands by place after the seat holding
 * I1, and PlayOut plays your first accepted card whenever the game has waited a second. The tests
 * then read the desk, the hands and the GameOver texts. Times come from the game clock, and an ace
 * outranks 13, so I1 beats I5.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    [Fact]
    public void NewGameDealsThirteenCardsEachYoursFaceUpWithTheirTextsAndI1Leads()
    {
        Table.NewGame();
        Slot desk = Table.Packet.Desk;
        // A seat's 13 cards are those it still holds plus any it has already played, so a leader
        // whose I1 is on the desk still counts 13.
        Assert.All(Table.Packet.PlayerSlots, seat => Assert.Equal(13, seat.Cards.Count + desk.Cards.Count(card => card.GetComponent<Card>().PreviousSlot == seat)));
        foreach (Card card in Table.You.Cards.Select(card => card.GetComponent<Card>()))
        {
            // Aces (CardNum 1) are looked up as number 14.
            int sprite = CardUtility.GetSpriteName(card.CardGroup, card.CardNum == 1 ? 14 : card.CardNum);
            Assert.True(card.IsFlipped);
            Assert.Equal(Texts.TextColl[sprite, 0], card.transform.FindChild("Year").GetComponent<TextMesh>().text);
            Assert.Equal(Texts.TextColl[sprite, 1], card.transform.FindChild("Paragraph").GetComponent<TextMesh>().text);
        }
        // Skip(1) treats index 0 of PlayerSlots as your seat; the cards of every other seat must
        // be face down.
        Assert.All(Table.Packet.PlayerSlots.Skip(1).SelectMany(seat => seat.Cards), card => Assert.False(card.GetComponent<Card>().IsFlipped));
        Card first = Table.Card("I1");
        Assert.True(first.CurrentSlot == desk || (first.CurrentSlot == Table.You && GlobalSettings.FirstPlay && desk.Cards.Count == 0));
    }

    [Fact]
    public void YourCardGoesOnTheDeskOnlyWhenTheRulesAllowIt()
    {
        Table.NewGame();
        Table.Deal("I1 I2 C5", "I3 C6", "I4 C7", "I5 C8");
        // The desk holds YourPlace cards exactly when each seat ahead of you has played once, so
        // it is now your turn.
        Table.PlayOut(() => Table.Packet.Desk.Cards.Count == Table.YourPlace);
        Table.Frames(1.5f);
        string club = Table.Hand(Table.You).Single(card => card.StartsWith("C"));
        Table.Do("drag " + club);
        Table.Frames(0.5f);
        Assert.Contains(club, Table.Hand(Table.You));
        Assert.Equal(Table.YourPlace, Table.Packet.Desk.Cards.Count);
        string first = Table.Hand(Table.You)[0];
        Table.Do("drag " + first);
        Assert.Equal(first, Table.Packet.Desk.Cards.Last().GetComponent<Card>().fullname);
    }

    [Fact]
    public void ComputerSeatsPlayInTurnTwoSecondsApart()
    {
        Table.NewGame();
        Slot[] seats = Table.Deal("I1 C2", "I3 C3", "I4 C4", "I5 C5");
        var plays = new List<(Card card, float time)>();
        Table.PlayOut(() =>
        {
            List<GameObject> desk = Table.Packet.Desk.Cards;
            // A play is recorded when the desk's top card changes; the count check covers the
            // empty desk after a round is thrown out.
            if (desk.Count > 0 && (plays.Count == 0 || desk.Last().GetComponent<Card>() != plays.Last().card))
            {
                plays.Add((desk.Last().GetComponent<Card>(), Time.time));
            }
            return plays.Count == 8;
        });
        // I1 beats I3, I4 and I5, so after the all-I round the desk is thrown out and seat 0 leads
        // again with C2.
        Assert.Equal(new[] { "I1", "I3", "I4", "I5", "C2", "C3", "C4", "C5" }, plays.Select(play => play.card.fullname));
        Assert.Equal(seats.Concat(seats), plays.Select(play => play.card.PreviousSlot));
        // The loop starts at 2 because I1 was already on the desk before PlayOut began, so its
        // recorded time is when it was first seen. Pairs that touch your seat are skipped because
        // your plays follow PlayOut's one-second wait.
        for (int i = 2; i < 8; i++)
        {
            if (plays[i].card.PreviousSlot != Table.You && plays[i - 1].card.PreviousSlot != Table.You)
            {
                Assert.InRange(plays[i].time - plays[i - 1].time, 2f, 2.5f);
            }
        }
    }

    [Fact]
    public void AllFollowedSuitThrowsTheDeskOutAndTheHighestLeads()
    {
        Table.NewGame();
        Slot[] seats = Table.Deal("I1 C5", "I3 C6", "I4 C7", "I5 C8");
        Table.PlayOut(() => Table.Card("C5").CurrentSlot == Table.Packet.Desk);
        Table.Frames(1);
        foreach (string thrown in new[] { "I1", "I3", "I4", "I5" })
        {
            Assert.DoesNotContain(Object.FindObjectsOfType<Card>(), card => card.fullname == thrown);
        }
        Assert.Same(seats[0], Table.Card("C5").PreviousSlot);
    }

    [Theory]
    [InlineData(GlobalSettings.OnMate.NewRound, "D9 C5 C6 H6", "D3 C13")]
    [InlineData(GlobalSettings.OnMate.CompleteRound, "D9 C5 C6 H6 C13", "D3")]
    public void AMateGivesTheDeskToTheHighestOfTheLedSuit(GlobalSettings.OnMate onMate, string winner, string last)
    {
        Table.NewGame(onMate);
        Slot[] seats = Table.Deal("I1 C5 D2", "I3 C6 D9", "I4 H6 D4", "I5 C13 D3");
        Table.PlayOut(() => Table.Card("D9").CurrentSlot == Table.Packet.Desk);
        // Seat 0 leads C5, seat 1 plays C6, and seat 2, having no clubs, mates with H6; seat 1
        // takes the desk and later plays D9. Under NewRound seat 3 keeps C13; under CompleteRound
        // it plays C13, yet seat 1 still takes the desk.
        Assert.Equal(winner.Split(' ').OrderBy(c => c), Table.Hand(seats[1]).Append("D9").OrderBy(c => c));
        Assert.Equal(last.Split(' ').OrderBy(c => c), Table.Hand(seats[3]).OrderBy(c => c));
    }

    [Fact]
    public void SeatsAreRankedInFinishingOrderAndGameOverShowsYourStatus()
    {
        Table.NewGame();
        Slot[] seats = Table.Deal("I1", "I3 C2", "I4 C3 C4", "I5");
        // Seats 0 and 3 empty their hands in the all-I first round, in that order; seat 1 then
        // empties with C2 while seat 2 still holds C4.
        string[] ranked = { seats[0].name, seats[3].name, seats[1].name, seats[2].name };
        int you = System.Array.IndexOf(ranked, "You");
        Table.PlayOut();
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal(new[] { "First", "Second", "Third", "Forth" }.Select((line, i) => (i + 1) + "." + ranked[i]),
            new[] { "First", "Second", "Third", "Forth" }.Select(line => Table.Find<Text>(line).text));
        // Status and its colour are indexed by your rank: green for first, yellow for second and
        // third, and red for fourth.
        Assert.Equal(new[] { "Congrats!  You are 'King'", "You are 'Queen'", "You are 'Jack'", "Ooops!  You are 'Ass'" }[you], Table.Find<Text>("Status").text);
        Assert.Equal(new[] { Color.green, Color.yellow, Color.yellow, Color.red }[you], Table.Find<Text>("Status").color);
        Table.Do("MainMenu");
        Assert.Equal("Start", Table.Scene);
    }

    [Theory]
    [InlineData("I1 C5", "I3", "I4", "I5 H6 H7")]
    [InlineData("I1 C2", "I5 C3", "I7", "I9")]
    public void AGameEndsWithFourRanksWhenTheDeskGoesToAnEmptyHandOrEmptiesTheLastHands(params string[] hands)
    {
        Table.NewGame();
        Slot[] seats = Table.Deal(hands);
        Table.PlayOut();
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal(seats.Select(seat => seat.name).OrderBy(name => name), Table.Packet.RankListString.OrderBy(name => name));
    }

    [Fact]
    public void ContinueRebuildsTheTableAsItWasLeftAndPlayGoesOnToTheEnd()
    {
        Table.NewGame();
        Slot[] seats = Table.Deal("I1 C2 D2 H9", "I3 C3 D3 H2", "I4 C4 D4 H3", "I5 C5 D5 H4");
        Program.Run();
        while (Table.Packet.Desk.Cards.Count == 0)
        {
            Table.PlayYourTurn();
            Program.Run();
        }
        // Seats are looked up again by name on each call, so after Continue the snapshot reads the
        // Slots of the reloaded scene.
        System.Func<string> table = () => string.Join(" | ", seats.Select(seat => Table.Find<Slot>(seat.name)).Append(Table.Packet.Desk)
            .Select(seat => string.Join(" ", Table.Hand(seat))));
        string left = table();
        Table.Do("Menu");
        Table.Do("Continue");
        Assert.Equal(left, table());
        Table.PlayOut();
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal(4, Table.Packet.RankListString.Distinct().Count());
    }

    [Fact]
    public void ContinueInTheTwoSecondsAfterASeatsCardLandedDoesNotLetThatSeatPlayAgain()
    {
        Table.NewGame();
        Table.PlayOut(() => Table.Packet.Desk.Cards.Count > 0 && Table.Packet.Desk.Cards.Last().GetComponent<Card>().PreviousSlot != Table.You);
        Table.Frames(0.5f);
        Table.Do("Menu");
        Table.Do("Continue");
        // This stops only if some seat appears twice on the desk; reaching GameOver instead shows
        // that no seat played twice in a round.
        Table.PlayOut(() => Table.Packet.Desk.Cards.Select(card => card.GetComponent<Card>().PreviousSlot).Distinct().Count() < Table.Packet.Desk.Cards.Count);
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal(4, Table.Packet.RankListString.Distinct().Count());
    }

    [Fact]
    public void SkipEndsTheGameOnceYourHandIsEmpty()
    {
        Table.NewGame();
        string[] hands = { "I1 C2 D2", "I3 C3 D3", "I4 C4 D4", "I5 C5 D5" };
        // Your hand is cut to its first card, so one play empties it; for example, "I4 C4 D4"
        // becomes "I4".
        hands[Table.YourPlace] = hands[Table.YourPlace].Split(' ')[0];
        Table.Deal(hands);
        Button skip = Table.Find<Button>("Skip");
        Assert.False(skip.interactable);
        Table.PlayOut(() => Table.Hand(Table.You).Length == 0);
        Program.Run();
        Assert.Equal("GamePlay", Table.Scene);
        Assert.True(skip.interactable);
        Table.Do("Skip");
        Assert.Equal("GameOver", Table.Scene);
        Assert.Equal("1.You", Table.Find<Text>("First").text);
        Assert.Equal("4.Unknown (Game is skipped)", Table.Find<Text>("Forth").text);
        Assert.Equal("Congrats!  You are 'King'", Table.Find<Text>("Status").text);
    }
}
