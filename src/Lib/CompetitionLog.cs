using System.Collections.Generic;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>The events of a game, saved as Logs\Competition-....xml when the game is made ready again.</summary>
    public class CompetitionLog
    {
        public List<string> Log = new List<string>();
    }
}
