/*
 * Screen that shows ChartItems as a chart in landscape. Activation takes the title from Title,
 * turns the device to landscape and maps each item into a Microcharts entry. Deactivation turns it
 * back to portrait. Title and ChartItems must both be set before activation.
 */
using Caliburn.Micro;
using Microcharts;
using Valsano.Common;
using Valsano.Framework;
using SkiaSharp;
using System.Collections.Generic;

namespace Valsano.ViewModels
{
    public class ChartViewModel : Screen
    {
        IList<Entry> _chartEntries;
        public IList<Entry> ChartEntries
        {
            get => _chartEntries; set
            {
                _chartEntries = value;
                NotifyOfPropertyChange(() => ChartEntries);
            }
        }

        public string Title { get; set; }
        public IList<ChartItem> ChartItems { get; set; }
        public string MaxValue { get; set; }
        public string MiddleValue { get; set; }
        public string MinValue { get; set; }


        readonly IOrientationService _orientationService;

        public ChartViewModel(IOrientationService orientationService)
        {
            _orientationService = orientationService;
            // Stays empty until activation copies Title into it.
            DisplayName = string.Empty;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            DisplayName = Title;
            _orientationService.Landscape();

            BuildChart();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _orientationService.Portrait();
        }

        void BuildChart()
        {
            // Every item becomes one entry with the same colour and its own label, in ChartItems
            // order. Assigning the new list raises the change notification.
            IList<Entry> entries = new List<Entry>();
            foreach (var item in ChartItems)
                entries.Add(new Entry(item.Value) { Color = SKColor.Parse("#5f50e1"), Label = item.Label });

            ChartEntries = entries;
        }
    }
}
