using System;
using System.Collections.Generic;
using xna = Microsoft.Xna.Framework;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>A team's robot in the game: where it starts in each world, what it carries and its penalties.</summary>
    public class GameRobot
    {
        /// <summary>Ticks the robot stays frozen.</summary>
        public int PenaltyTime;
        public bool bUnloadingGem;
        public bool bInSwampland;
        public bool bInGame;
        public bool bTeleported;
        public DateTime LastReplace_Time;
        public TimeSpan TeleportTime;
        public xna.Vector3 PosInFld1, RotInFld1, PosInFld2, RotInFld2;
        public string AIFile;

        readonly List<LoadGem> loaded = new List<LoadGem>();

        public void InitForVirtualGame()
        {
            ClearLoadGems();
            PenaltyTime = 0;
            bUnloadingGem = false;
            bInSwampland = false;
        }

        public void LoadOneGem(int score, GemType type)
        {
            loaded.Add(new LoadGem { score = score, type = type });
        }

        public int GetTotalGemNum()
        {
            return loaded.Count;
        }

        public int GetTotalGemScore()
        {
            int score = 0;
            foreach (LoadGem g in loaded) score += g.score;
            return score;
        }

        public void ClearLoadGems()
        {
            loaded.Clear();
        }

        public GemType GetGemType(int i)
        {
            return i < loaded.Count ? loaded[i].type : GemType.Null;
        }

        /// <summary>
        /// The super object a deposit of the load makes: a set of the three normal kinds makes the team's
        /// super object, two sets its double one; none makes nothing (GemType.Null).
        /// </summary>
        public LoadGem GetSuperGem(RobotID id, out string msg)
        {
            int indoor = 0, grass = 0, bridge = 0;
            foreach (LoadGem g in loaded)
            {
                if (g.type == GemType.NormalIndoor) indoor++;
                if (g.type == GemType.NormalGrass) grass++;
                if (g.type == GemType.NormalBridge) bridge++;
            }
            int sets = Math.Min(indoor, Math.Min(grass, bridge));
            LoadGem super = new LoadGem();
            msg = "";
            if (sets == 1)
            {
                super.type = id == RobotID.Blue1 ? GemType.SuperBlue : GemType.SuperRed;
                super.score = 90;
                msg = "One set";
            }
            else if (sets >= 2)
            {
                super.type = id == RobotID.Blue1 ? GemType.SuperBlueScoreDouble : GemType.SuperRedScoreDouble;
                super.score = 180;
                msg = "Two sets";
            }
            return super;
        }
    }
}
