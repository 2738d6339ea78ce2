/*
 * Code-behind for a XAML view whose constructor builds the layout declared in the markup.
 */
using CommunityToolkit.Maui.Core;

using Microsoft.Maui.Controls;

using Valsano.Common;
using Valsano.Controls;
using Valsano.Core;
using Valsano.Models;
using Valsano.ViewModels;
using Valsano.Website;

namespace Valsano.Views;

public partial class ValsanosView
{
    public ValsanosView()
    {
        // Named XAML elements stay unset until this generated call returns.
        InitializeComponent();
    }
}
