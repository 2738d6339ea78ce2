namespace Valsano.Common
{
    /// <summary>
    /// A valsano special event summary
    /// </summary>
    public class ValsanoSpecialEvent
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Name to use in searches
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the special event1 name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string SpecialEvent1Name { get; set; }

        /// <summary>
        /// Gets or sets the special event1 value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string SpecialEvent1Value { get; set; }

        /// <summary>
        /// Gets or sets the special event2 name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string SpecialEvent2Name { get; set; }

        /// <summary>
        /// Gets or sets the special event2 value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string SpecialEvent2Value { get; set; }
    }
}
