using System;

namespace ZALVETIA.Rescue
{
    /// <summary>The port the window posts its requests to; the start hands in what carries them out.</summary>
    public class DriveControlEvents
    {
        readonly Action<OmMyShutDown> onShutDown;

        public DriveControlEvents(Action<OmMyShutDown> onShutDown)
        {
            this.onShutDown = onShutDown;
        }

        public void Post(OmMyShutDown msg)
        {
            onShutDown(msg);
        }
    }
}
