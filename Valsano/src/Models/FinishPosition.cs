/*
 * Plain data for one finish position, with meta text and expanded and visible flags. It raises no
 * change notifications.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Models
{
    public class FinishPosition
    {
        public int Position { get; set; }
        public string Meta { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsVisible { get; set; }
    }
}
