/*
 * Saved canvas state: float status, weather type, layer list and CuiIndex.
 */
namespace Assets.A.Module.Cloud
{
    public class DCanvas
    {
        public int FloatStatus;

        public int WeatherType;

        public string[] Layers;

        public int CuiIndex;
    }
}
