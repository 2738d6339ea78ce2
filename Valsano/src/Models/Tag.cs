/*
 * A location tag that also carries a background colour for display.
 */
using Valsano.Common;
using System;
using Microsoft.Maui.Graphics;
using Color = Microsoft.Maui.Graphics.Color;

namespace Valsano.Models
{
    public class Tag : LocationTag
    {
        public Color BackgroundColour { get; set; }

        public Tag()
        {
            
        }

        /// <summary>
        /// Copies the Id, Label and Predicate of the tag. BackgroundColour is left unset for the
        /// caller to fill in.
        /// </summary>
        public Tag(LocationTag locationTag)
        {
            Id = locationTag.Id;
            Label = locationTag.Label;
            Predicate = locationTag.Predicate;
        }
    }
}
