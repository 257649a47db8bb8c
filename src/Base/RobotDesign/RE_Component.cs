namespace CS.Base.RobotDesign
{
    /// <summary>One part of a robot design: what it is, its name on the sensor panel and its value range.</summary>
    public class RE_Component
    {
        public COMPONENT_ENUM Component;
        public string Name1;
        public string PictureFile;
        public int Min;
        public int Max;
    }
}
