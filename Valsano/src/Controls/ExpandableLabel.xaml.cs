/*
 * A label that starts cut to three lines with a trailing ellipsis, and each tap switches between
 * that and full word-wrapped text.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Valsano.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ExpandableLabel
{
    private const int _collapsedLines = 3;

    private bool _isExpanded;

    public ExpandableLabel()
    {
        InitializeComponent();
        LineBreakMode = LineBreakMode.TailTruncation;
        MaxLines = _collapsedLines;
    }

    private void Tapped(object sender, EventArgs e)
    {
        _isExpanded = !_isExpanded;
        LineBreakMode = _isExpanded ? LineBreakMode.WordWrap : LineBreakMode.TailTruncation;
        // -1 removes the line limit.
        MaxLines = _isExpanded ? -1 : _collapsedLines;
    }
}
