using CS.Base.RobotDesign;

namespace ZALVETIA.Rescue.Lib
{
    public static class DIY_Helper
    {
        /// <summary>The design's part of the given kind, or null.</summary>
        public static RE_Component FindComponent(RE_Interface inter, COMPONENT_ENUM component)
        {
            return inter.Components.Find(c => c.Component == component);
        }
    }
}
