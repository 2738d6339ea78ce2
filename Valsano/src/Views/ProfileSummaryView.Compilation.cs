namespace Valsano.Views;

using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Valsano.Common;
using Valsano.ViewModels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileSummaryView : ContentView
{
}
