/*
 * Drives one card's animations and the save file through the shared Table harness. The save test
 * writes the packet with GlobalSettings.SaveGame, checks the JSON in savedGames.gd, blanks the
 * fields and expects LoadGame to restore them. The card test times a pop-up, a flip and a
 * throw-out in the game seconds that Table.Frames advances.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CardTests
{
    [Fact]
    public void SaveGameWritesThePacketAndLoadGameReadsItBack()
    {
        Table.NewGame();
        Packet packet = Table.Packet;
        Slot[] seats = packet.PlayerSlots;
        packet.RankListString = new List<string> { "You" };
        packet.LastDeserved = seats[2];
        GlobalSettings.SaveGame();
        string json = File.ReadAllText(Path.Combine(Application.persistentDataPath, "savedGames.gd"));
        Assert.Contains("\"RankListString\":[\"You\"]", json);
        packet.RankListString = new List<string>();
        packet.LastDeserved = null;
        // With PlayerSlots nulled, the last asserts pass only if LoadGame puts the seats back
        // itself.
        packet.PlayerSlots = null;
        GlobalSettings.LoadGame();
        Assert.Equal(new[] { "You" }, packet.RankListString);
        // Same rather than Equal: the loaded LastDeserved must be the very seat object that was
        // dealt, not a copy.
        Assert.Same(seats[2], packet.LastDeserved);
        Assert.Equal(seats, packet.PlayerSlots);
    }

    [Fact]
    public void CardsPopUpFlipAndAreThrownOut()
    {
        Table.NewGame();
        Slot[] seats = Table.Deal("I1 C2", "I3 C3", "I4 C4", "I5 C5");
        Card card = Table.Card(Table.Hand(Table.You).Last());
        Vector3 position = card.transform.position;
        card.PopupCard(1);
        Table.Frames(0.3f);
        Assert.Equal(new Vector3(0, 0, -3), card.transform.position);
        Assert.Equal(new Vector3(3, 3, 1), card.transform.localScale);
        Table.Frames(1.3f);
        Assert.Equal(position, card.transform.position);
        Assert.Equal(new Vector3(1, 1, 1), card.transform.localScale);
        // This second pop is ended early by two clicks 0.02 s apart, and 0.3 s later the card must
        // be back in place and no longer popping.
        card.PopupCard(10);
        Table.Frames(0.3f);
        card.OnMouseDown();
        Table.Frames(0.02f);
        card.OnMouseDown();
        Table.Frames(0.3f);
        Assert.Equal(position, card.transform.position);
        Assert.Equal(new Vector3(1, 1, 1), card.transform.localScale);
        Assert.False(card.IsPopping);

        Card hidden = Table.Card(Table.Hand(seats.First(seat => seat != Table.You)).Last());
        Assert.False(hidden.IsFlipped);
        hidden.FlipAndUnlock();
        Table.Frames(0.1f);
        Assert.InRange(hidden.transform.rotation.eulerAngles.y, 1f, 89f);
        Assert.False(hidden.IsFlipped);
        Table.Frames(3f);
        // At 3.1 s the angle is still between 1 and 89, yet the card already counts as flipped and
        // unlocked; only at 6.1 s is the angle back to 0.
        Assert.InRange(hidden.transform.rotation.eulerAngles.y, 1f, 89f);
        Assert.True(hidden.IsFlipped);
        Assert.False(hidden.IsLocked);
        Table.Frames(3f);
        Assert.Equal(0f, hidden.transform.rotation.eulerAngles.y);
        hidden.ThrowOut();
        Table.Frames(0.5f);
        Assert.DoesNotContain(hidden, Object.FindObjectsOfType<Card>());
    }
}
