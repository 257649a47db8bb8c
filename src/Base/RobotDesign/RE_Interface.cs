using System.Collections.Generic;

namespace CS.Base.RobotDesign
{
    /// <summary>A robot design file (XML): the robot's parts.</summary>
    public class RE_Interface
    {
        public List<RE_Component> Components = new List<RE_Component>();
    }
}
