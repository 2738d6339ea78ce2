/*
 * Describes a candlestick chart as a sequence of items plus a function that turns y values into
 * axis labels. Each item has min, max, two standard-deviation bounds and an x label.
 */
namespace Valsano.Common
{
    public class CandlestickChartConfig
    {
        public IEnumerable<CandlestickChartItem> Items { get; set; }
        public Func<double, string> YAxisLabeler { get; set; }
    }

    public class CandlestickChartItem 
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public double MinStdDiv { get; set; }
        public double MaxStdDiv { get; set; }
        public string XLabel { get; set; }
    }
}
