/*
 * Declares enums for game state, game world and robot ID, each member with an explicit integer
 * value.
 */
namespace ZALVETIA.Rescue
{
    internal enum GameState
    {
        Ready = 0,

        Pause = 1,

        World1 = 2,

        World2 = 3,

        GameEnd = 4

    }

    internal enum GameWorld
    {
        World1 = 0,
        World2 = 1
    }

    public enum RobotID
    {
        Blue1 = 0,
        Red1 = 1
    }
}
