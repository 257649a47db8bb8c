namespace ZALVETIA.Rescue.Lib
{
    /// <summary>
    /// The objects of the game. Names that stand for the same object share its value: the normal objects
    /// (black, cyan, red on the score board) and the super objects of each team.
    /// </summary>
    public enum GemType
    {
        Null = -1,
        NormalIndoor = 0,
        Gray = NormalIndoor,
        NormalGrass = 1,
        Cyan = NormalGrass,
        NormalBridge = 2,
        Pindo = NormalBridge,
        SuperBlue = 3,
        Blue = SuperBlue,
        SuperRed = 4,
        Red = SuperRed,
        SuperBlueScoreDouble = 5,
        BlueSuper = SuperBlueScoreDouble,
        SuperRedScoreDouble = 6,
        RedSuper = SuperRedScoreDouble,
        PindoEx = 7,
        Buried = 8,
        TwoIceWithLock = 9,
        OneIceWithLock = 10
    }
}
