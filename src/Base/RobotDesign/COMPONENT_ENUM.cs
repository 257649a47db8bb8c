namespace CS.Base.RobotDesign
{
    /// <summary>Parts of a robot design; the sensors from Bottom up to GPSReceiver3 are shown in the sensor panel in this order.</summary>
    public enum COMPONENT_ENUM
    {
        Bottom,
        DistanceLeft,
        DistanceFront,
        DistanceRight,
        ColorLeft_R,
        ColorLeft_G,
        ColorLeft_B,
        ColorRight_R,
        ColorRight_G,
        ColorRight_B,
        GPSReceiver1,
        GPSReceiver2,
        Compass,
        Timer,
        GPSReceiver3
    }
}
