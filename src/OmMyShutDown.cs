namespace ZALVETIA.Rescue
{
    /// <summary>The request to end the program.</summary>
    public class OmMyShutDown
    {
    }
}
