/*
 * Ties a winmm joystick id to its name and last state.
 */
namespace ZALVETIA.Rescue
{
    public class GameStickInfo
    {
        public int ID;
        public GameStickDevice gsd;
        public GameStickState gss = new GameStickState();
    }
}
