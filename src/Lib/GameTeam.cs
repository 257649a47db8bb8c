/*
 * A team's name, score, quit flag and its one robot, RobA.
 */
namespace ZALVETIA.Rescue.Lib
{
    public class GameTeam
    {
        public string Name = "";
        public int Score;
        public bool bQuit;
        public GameRobot RobA = new GameRobot();
    }
}
