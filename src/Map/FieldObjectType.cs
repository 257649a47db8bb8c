namespace ZALVETIA.Rescue.Map
{
    /// <summary>
    /// What a field object is, and what a point of a rule map is: _1001 is no box, D_Start a deposit box.
    /// A block is an entity of the field (a mesh of Design\Entity), so both names stand for it.
    /// </summary>
    public enum FieldObjectType
    {
        _1001,
        D_Start,
        Block,
        Entity = Block,
        StartBlue,
        StartRed,
        TeleportBlue,
        TeleportRed,
        ResetPoint,
        Gem,
        SuperGemPos,
        BlindArea
    }
}
