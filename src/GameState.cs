using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Snapshot that FillState builds to rebuild the table.
/// </summary>
public class GameState
{

    public List<Slot> FinalSlot;
    public List<Slot> SecondarySlot;
    public Slot OpenPacket;
    public Packet thePacket;
    public List<CardState> AllCards;

}


public class CardState
{

    public Card card;
    public Slot.SlotKind slot;
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// Index into PlayerSlots. For desk cards it is the seat that played the card.
    /// </summary>
    public int slotnum;
    public string Name;

}
