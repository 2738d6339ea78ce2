using Compat = Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

using CommunityToolkit.Maui.Views;
using The49.Maui.BottomSheet;
using Valsano.Common;

namespace Valsano.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MapOptionsView : ContentPage {}
