namespace Valsano.Common
{
    /// <summary>
    /// A comparison item.
    /// </summary>
    public class ComparisonItem
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets yours.
        /// </summary>
        /// <value>
        /// Yours.
        /// </value>
        public string Yours { get; set; }

        /// <summary>
        /// Gets or sets theirs.
        /// </summary>
        /// <value>
        /// Theirs.
        /// </value>
        public string Theirs { get; set; }

        /// <summary>
        /// Gets or sets the your event.
        /// </summary>
        /// <value>
        /// Your event.
        /// </value>
        public Event YourEvent { get; set; }

        /// <summary>
        /// Gets or sets their event.
        /// </summary>
        /// <value>
        /// Their event.
        /// </value>
        public Event TheirEvent { get; set; }
    }
}
