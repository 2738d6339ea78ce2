using System.Drawing;

namespace Valsano.Common
{
    /// <summary>
    /// A Wilson Index item.
    /// </summary>
    public class WilsonIndexItem
    {
        /// <summary>
        /// Gets or sets the event number.
        /// </summary>
        /// <value>
        /// The event number.
        /// </value>
        public int EventNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WilsonIndexItem" /> is completed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if completed; otherwise, <c>false</c>.
        /// </value>
        public bool Completed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is floating.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is floating; otherwise, <c>false</c>.
        /// </value>
        public bool IsFloating { get; set; }

        /// <summary>
        /// Gets or sets the colour of the background.
        /// </summary>
        /// <value>
        /// The colour of the background.
        /// </value>
        public Color BackgroundColour { get; set; }
    }
}
