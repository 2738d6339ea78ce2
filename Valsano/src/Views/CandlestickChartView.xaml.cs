/*
 * Code-behind for a XAML-defined content page, which adds no behaviour beyond building the page
 * from its markup.
 */
using LiveChartsCore;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.Painting;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView;
using Valsano.ViewModels;
using Valsano.Common;
using SkiaSharp;
using Microsoft.Extensions.Logging;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using Valsano.Core.Extensions;
using Valsano.Common.Extensions;

namespace Valsano.Views;

public partial class CandlestickChartView : ContentPage
{
	public CandlestickChartView()
	{
        // Builds the controls declared in the XAML; named elements can be used only after this
        // call.
        InitializeComponent();
    }
}
