/*
 * Holds the label, icon and Type of one flyout entry and whether a separator is drawn with it;
 * only ShowSeparator raises change notifications, so later changes to the other properties are not
 * announced.
 */
using Caliburn.Micro;
using System.Runtime.CompilerServices;

namespace Valsano.ViewModels;

public class FlyoutViewModel : PropertyChangedBase
{
    #region Fields

    private bool _showSeparator;
    #endregion

    #region Properties

    public string DisplayName { get; set; }
    public string Icon { get; set; }
    public Type Type { get; set; }
    public bool ShowSeparator
    {
        get => _showSeparator;
        set { _showSeparator = value; NotifyOfPropertyChange(() => ShowSeparator); }
    }

    #endregion


    #region Constructors
    public FlyoutViewModel()
    {
    }

    #endregion
}
