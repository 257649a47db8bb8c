/*
 * Holds the product name winmm reports for a found gamepad.
 */
namespace ZALVETIA.Rescue
{
    public class GameStickDevice
    {
        public string ProductName = "";
    }
}
