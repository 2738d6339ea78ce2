/*
 * A button that follows a CollectionView, shrinking away once scrolling runs far enough in the
 * positive direction and growing back after enough scrolling the other way. Scroll deltas are
 * summed while they keep the same sign, and the sum is checked against two thresholds. A flag
 * stops a new animation from starting while one is running. When the list's ItemsSource changes,
 * the button is shown again at full size.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FloatingActionButton
{
    public static readonly BindableProperty AttachToProperty = BindableProperty.Create(
                                    nameof(AttachTo),
                                    typeof(CollectionView),
                                    typeof(FloatingActionButton),
                                    propertyChanged: OnAttachToChanged,
                                    defaultBindingMode: BindingMode.OneWay);

    private bool _isAnimating;

    private double _delta;

    public FloatingActionButton()
    {
        InitializeComponent();
    }

    public CollectionView AttachTo
    {
        get => (CollectionView)GetValue(AttachToProperty);
        set => SetValue(AttachToProperty, value);
    }

    /// <summary>
    /// Unhooks both handlers from the previous list before hooking the new one, so a list that is
    /// swapped out no longer drives the button.
    /// </summary>
    private static void OnAttachToChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FloatingActionButton @this)
            return;

        if (oldValue is CollectionView oldCollectionView)
        {
            oldCollectionView.Scrolled -= @this.AttachTo_Scrolled;
            oldCollectionView.PropertyChanged -= @this.AttachTo_PropertyChanged;
        }

        if (@this.AttachTo != null)
        {
            @this.AttachTo.Scrolled += @this.AttachTo_Scrolled;
            @this.AttachTo.PropertyChanged += @this.AttachTo_PropertyChanged;
        }
        else
        {
            @this.AttachTo = null;
        }
    }

    private async void AttachTo_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // Example: deltas of 60 then 80 sum to 140, past the hide threshold; a following -20 flips
        // the sign and resets the sum to -20.
        _delta = _delta > 0 && e.VerticalDelta > 0 || _delta < 0 && e.VerticalDelta < 0
            ? _delta + e.VerticalDelta
            : e.VerticalDelta;

        // The sum keeps updating during an animation, but no second animation starts.
        if (_isAnimating)
            return;

        // Hiding needs a sum above 130, while showing needs only one below -50.
        if (_delta > 130 && IsVisible)
        {
            _isAnimating = true;
            await this.ScaleTo(0, 250, Easing.CubicOut);
            // Hidden only after the shrink ends, so the animation stays visible.
            IsVisible = false;
            _isAnimating = false;
        }
        else if (_delta < -50 && !IsVisible)
        {
            _isAnimating = true;
            IsVisible = true;
            await this.ScaleTo(1, 250, Easing.CubicIn);
            _isAnimating = false;
        }
    }

    private void AttachTo_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        //this also prevent floating button stays hided when the content of parent has changed.
        if (e.PropertyName == "ItemsSource")
        {
            IsVisible = true;
            // Hiding leaves the scale at 0, so it must be reset along with visibility.
            Scale = 1;
        }
    }
}
