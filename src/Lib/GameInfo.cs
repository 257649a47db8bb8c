using System;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>The game: its state, time, durations (minutes, from the platform) and both teams.</summary>
    internal static class GameInfo
    {
        public const int StartScore = 100;

        public static int CompetitionDuration_CS;
        public static int CompetitionDuration_CS_Diff;
        public static int CompetitionDuration_VR;

        public static GameState game_state = GameState.Ready;
        public static GameWorld World = GameWorld.World1;
        public static bool bCoSpaceGame;
        public static DateTime GameStart_time = DateTime.Now;
        public static TimeSpan elapse_time;

        /// <summary>How many objects of a field's design are placed at the start; the others come later.</summary>
        public static int MaxGemNum_FieldA = 16;
        public static int MaxGemNum_FieldB = 16;

        public static GameTeam BlueTeam = new GameTeam();
        public static GameTeam RedTeam = new GameTeam();

        public static void InitGameInfo()
        {
            elapse_time = TimeSpan.Zero;
            foreach (GameTeam team in new[] { BlueTeam, RedTeam })
            {
                team.Score = StartScore;
                team.bQuit = false;
                team.RobA.InitForVirtualGame();
                team.RobA.bTeleported = false;
                team.RobA.TeleportTime = TimeSpan.Zero;
            }
        }
    }
}
