/*
 * Line chart input: the data points and a function that turns a Y value into its axis label.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class LineChartConfig
    {
        public IEnumerable<LineChartItem> Items { get; set; }

        public Func<double, string> YAxisLabeler { get; set; }

    }
}
