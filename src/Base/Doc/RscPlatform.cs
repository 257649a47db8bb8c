namespace CS.Base.Doc
{
    /// <summary>One platform of the platform list (Platforms.xml).</summary>
    public class RscPlatform
    {
        public string Name;
        public RscSYS.RSCAppID AppID;

        public bool bHasWorld1;
        public bool bHasRealBot;
        public bool bHasVision;
        public bool bHasCordinate;
        public bool bHasBlindArea;
        public bool bHasWall;
        public bool bHasShadow;
        public int MovingObjInWorld2;

        /// <summary>Robot design file and map archive, relative to the program's folder.</summary>
        public string RDIFile;
        public string MapFile;

        /// <summary>Minutes: World 1 (CoSpace) time, how long before its end a teleport is allowed, World 2 time.</summary>
        public int CompetitionDuration_CS;
        public int CompetitionDuration_CS_Diff;
        public int CompetitionDuration_VR;

        public override string ToString()
        {
            return Name;
        }
    }
}
