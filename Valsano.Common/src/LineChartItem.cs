/*
 * One chart point: its numeric value and the label shown on the X axis.
 */
namespace Valsano.Common
{
    public class LineChartItem
    {
        public double Value { get; set; }

        public string XLabel { get; set; }

    }
}
