/*
 * Holds three settable colours for markdown headings, body text and links.
 */
using Microsoft.Maui.Graphics;

namespace Valsano.Models;

public class MarkdownTheme
{
    public Color HeadingColour { get; set; }
    public Color TextColour { get; set; }
    public Color LinkColour { get; set; }
}
