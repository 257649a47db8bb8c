namespace CS.Device
{
    /// <summary>Serial port settings of a real robot.</summary>
    public class ComPara
    {
        public string PortName = "";
        public int BaudRate = 115200;
    }
}
