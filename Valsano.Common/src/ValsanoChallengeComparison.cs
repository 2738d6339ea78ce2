namespace Valsano.Common
{
    /// <summary>
    /// A comparison of two valsano challenges.
    /// </summary>
    public class ValsanoChallengeComparison
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the complete percentage for your challenge.
        /// </summary>
        /// <value>
        /// Your percentage complete.
        /// </value>
        public double YourPercentageComplete { get; set; }

        /// <summary>
        /// Gets or sets the complete percentage for their challenge.
        /// </summary>
        /// <value>
        /// Their percentage complete.
        /// </value>
        public double TheirPercentageComplete { get; set; }

        /// <summary>
        /// Gets or sets the challenge.
        /// </summary>
        /// <value>
        /// The challenge.
        /// </value>
        public ValsanoChallenge YourChallenge { get; set; }

        /// <summary>
        /// Gets or sets the challenge.
        /// </summary>
        /// <value>
        /// The challenge.
        /// </value>
        public ValsanoChallenge TheirChallenge { get; set; }

        /// <summary>
        /// Gets the your percentage complete in its fractional form.
        /// </summary>
        /// <value>
        /// The fraction.
        /// </value>
        public double YourPercentageCompleteFractional => this.YourPercentageComplete / 100;

        /// <summary>
        /// Gets the their percentage complete in its fractional form.
        /// </summary>
        /// <value>
        /// The fraction.
        /// </value>
        public double TheirPercentageCompleteFractional => this.TheirPercentageComplete / 100;

        /// <summary>
        /// Gets the your formatted percentage complete.
        /// </summary>
        /// <value>
        /// The formatted percentage complete.
        /// </value>
        public string FormattedYourPercentageComplete
        {
            // The text is rebuilt from YourPercentageComplete on each read, so it always matches
            // the current value with no caching.
            get
            {
                // The cast truncates toward zero rather than rounding, so 99.9 shows as "99%" and
                // a full 100 is needed before "100%" appears.
                return $"{(int)this.YourPercentageComplete}%";
            }
        }

        /// <summary>
        /// Gets the their formatted percentage complete.
        /// </summary>
        /// <value>
        /// The formatted percentage complete.
        /// </value>
        public string FormattedTheirPercentageComplete
        {
            // Uses the same truncating format as the other side, so both percentages read alike in
            // a side-by-side view.
            get
            {
                // A value such as 45.7 displays as "45%", and a negative value like -0.5 becomes
                // "0%" because of truncation.
                return $"{(int)this.TheirPercentageComplete}%";
            }
        }
    }
}
