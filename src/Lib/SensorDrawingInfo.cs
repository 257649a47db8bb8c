using System.Drawing;

namespace ZALVETIA.Rescue.Lib
{
    /// <summary>How one sensor is drawn on the sensor panel, and its last value.</summary>
    public class SensorDrawingInfo
    {
        public string SensorName;
        public Image Img;
        public Point ImgPos, labelPos, BarPos;
        public SensorDrawingType DrawType;
        public bool Enable = true;
        public bool bSteadyColor;
        public Color FillColor = Color.White;
        public Brush TextBrush = Brushes.White;
        public int Min, Max, Value;
    }
}
