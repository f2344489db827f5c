/// <summary>
/// Five slot kinds; None comes first, so it is the default (zero) value.
/// </summary>
public enum SlotType
{
    None, Packet, OpenPacket, SecondarySlot, FinalSlot
}
