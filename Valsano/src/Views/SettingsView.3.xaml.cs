/*
 * Builds the settings page in code as a four-section TableView whose cells bind, by property name,
 * to the page's binding context.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.ViewModels;

namespace Valsano.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentPage
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bindings resolve against a BindingContext set elsewhere, since none is assigned
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, nameof(SettingsViewModel.DisplayName));

            var barcodeCell = new TextCell();
            barcodeCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.BarcodeCommand));
            barcodeCell.SetBinding(TextCell.TextProperty, nameof(SettingsViewModel.BarcodeText));

            var unitsOfMeasureCell = new TextCell { Text = "Units of measure" };
            unitsOfMeasureCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.UnitsOfMeasureCommand));
            unitsOfMeasureCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.UnitsOfMeasure));

            var brightnessCell = new SwitchCell { Text = "Increase brightness for barcode" };
            brightnessCell.SetBinding(SwitchCell.OnProperty, nameof(SettingsViewModel.IncreaseBrightnessForBarcode));

            var fiveKSignInOutCell = new TextCell();
            fiveKSignInOutCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.FiveKProfileSignInOutCommand));
            fiveKSignInOutCell.SetBinding(TextCell.TextProperty, nameof(SettingsViewModel.FiveKSignInStatusHeader));
            fiveKSignInOutCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.FiveKSignInStatusDetail));

            var fiveKManageCell = new TextCell { Text = "Manage 5K account" };
            fiveKManageCell.SetBinding(Cell.IsEnabledProperty, nameof(SettingsViewModel.CanManage5KAccount));
            fiveKManageCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.FiveKProfileManageCommand));

            var profileEditCell = new TextCell { Text = "Edit profile" };
            profileEditCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.ValsanoProfileEditCommand));

            var profileDeleteCell = new TextCell { Text = "Delete profile" };
            profileDeleteCell.SetBinding(TextCell.CommandProperty, nameof(SettingsViewModel.ValsanoProfileDeleteCommand));

            var cancellationRefreshCell = new TextCell { Text = "Cancellations" };
            cancellationRefreshCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.LastCancellationRefresh));

            var eventStatsRefreshCell = new TextCell { Text = "Event statistics" };
            eventStatsRefreshCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.LastEventStatsRefresh));

            var generalStatsRefreshCell = new TextCell { Text = "General statistics" };
            generalStatsRefreshCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.LastGeneralStatsRefresh));

            var supportersRefreshCell = new TextCell { Text = "Supporters" };
            supportersRefreshCell.SetBinding(TextCell.DetailProperty, nameof(SettingsViewModel.LastSupportersRefresh));

            brightnessCell.SetBinding(Cell.IsEnabledProperty, nameof(SettingsViewModel.HasBarcode));

            Content = new TableView
            {
                Intent = TableIntent.Settings,
                Root = new TableRoot
                {
                    new TableSection("Barcode")
                    {
                        barcodeCell,
                        unitsOfMeasureCell,
                        brightnessCell
                    },
                    new TableSection("5K profile")
                    {
                        fiveKSignInOutCell,
                        fiveKManageCell
                    },
                    new TableSection("Profile")
                    {
                        profileEditCell,
                        profileDeleteCell
                    },
                    new TableSection("Last refreshed")
                    {
                        cancellationRefreshCell,
                        eventStatsRefreshCell,
                        generalStatsRefreshCell,
                        supportersRefreshCell
                    }
                }
            };
        }
    }
}
