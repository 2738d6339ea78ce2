/*
 * Base screen for a tab page that carries its icon, label and bindable toolbar items; Open and
 * Close are empty hooks for derived tabs to override.
 */
using Caliburn.Micro;
using Microsoft.Maui.Controls;

namespace Valsano.ViewModels;

public class TabViewModel : Screen
{
    #region Backing Variables

    private IList<ToolbarItem> _toolbarItems;

    #endregion

    #region Properties

    public string Icon { get; set; }

    public string Label { get; set; }

    public IList<ToolbarItem> ToolbarItems
    {
        get => _toolbarItems;
        set
        {
            _toolbarItems = value;
            NotifyOfPropertyChange(() => ToolbarItems);
        }
    }

    #endregion

    public virtual void Open()
    {
    }

    public virtual void Close()
    {
    }
}
