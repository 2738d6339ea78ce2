// Stand-in for the Indiko.Maui.Controls.Markdown package, which no registry serves.
// MarkdownView keeps the markdown text, the styling values and the link command it is given,
// as bindable properties, and renders nothing.
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Indiko.Maui.Controls.Markdown
{
    /// <summary>
    /// Setting MarkdownText displays nothing in this stub, unlike the Indiko control, which renders
    /// the markdown as formatted text. The heading, text and hyperlink colours and sizes are stored
    /// but never applied, and LinkCommand is never run, because no link is ever drawn to tap.
    /// </summary>
    public class MarkdownView : ContentView
    {
        public static readonly BindableProperty MarkdownTextProperty =
            BindableProperty.Create(nameof(MarkdownText), typeof(string), typeof(MarkdownView), string.Empty);

        public static readonly BindableProperty H1ColorProperty =
            BindableProperty.Create(nameof(H1Color), typeof(Color), typeof(MarkdownView), null);

        public static readonly BindableProperty H1FontSizeProperty =
            BindableProperty.Create(nameof(H1FontSize), typeof(double), typeof(MarkdownView), 24d);

        public static readonly BindableProperty H2ColorProperty =
            BindableProperty.Create(nameof(H2Color), typeof(Color), typeof(MarkdownView), null);

        public static readonly BindableProperty H2FontSizeProperty =
            BindableProperty.Create(nameof(H2FontSize), typeof(double), typeof(MarkdownView), 20d);

        public static readonly BindableProperty H3ColorProperty =
            BindableProperty.Create(nameof(H3Color), typeof(Color), typeof(MarkdownView), null);

        public static readonly BindableProperty H3FontSizeProperty =
            BindableProperty.Create(nameof(H3FontSize), typeof(double), typeof(MarkdownView), 18d);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(MarkdownView), null);

        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(nameof(TextFontSize), typeof(double), typeof(MarkdownView), 12d);

        public static readonly BindableProperty HyperlinkColorProperty =
            BindableProperty.Create(nameof(HyperlinkColor), typeof(Color), typeof(MarkdownView), null);

        public static readonly BindableProperty LinkCommandProperty =
            BindableProperty.Create(nameof(LinkCommand), typeof(ICommand), typeof(MarkdownView), null);

        public string MarkdownText
        {
            get => (string)GetValue(MarkdownTextProperty);
            set => SetValue(MarkdownTextProperty, value);
        }

        public Color H1Color
        {
            get => (Color)GetValue(H1ColorProperty);
            set => SetValue(H1ColorProperty, value);
        }

        public double H1FontSize
        {
            get => (double)GetValue(H1FontSizeProperty);
            set => SetValue(H1FontSizeProperty, value);
        }

        public Color H2Color
        {
            get => (Color)GetValue(H2ColorProperty);
            set => SetValue(H2ColorProperty, value);
        }

        public double H2FontSize
        {
            get => (double)GetValue(H2FontSizeProperty);
            set => SetValue(H2FontSizeProperty, value);
        }

        public Color H3Color
        {
            get => (Color)GetValue(H3ColorProperty);
            set => SetValue(H3ColorProperty, value);
        }

        public double H3FontSize
        {
            get => (double)GetValue(H3FontSizeProperty);
            set => SetValue(H3FontSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public Color HyperlinkColor
        {
            get => (Color)GetValue(HyperlinkColorProperty);
            set => SetValue(HyperlinkColorProperty, value);
        }

        public ICommand LinkCommand
        {
            get => (ICommand)GetValue(LinkCommandProperty);
            set => SetValue(LinkCommandProperty, value);
        }
    }
}
