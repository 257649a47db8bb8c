namespace CS.Base.Doc
{
    public class RscMap
    {
        /// <summary>The map archive, relative to the program's folder.</summary>
        public string MapFile;
    }
}
