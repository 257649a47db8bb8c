/*
 * Only one drawing type exists: sensors are drawn as progress bars.
 */
namespace ZALVETIA.Rescue.Lib
{
    public enum SensorDrawingType
    {
        ProgressBar
    }
}
