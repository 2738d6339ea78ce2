namespace Valsano.Models
{
    /// <summary>
    /// One figure of the profile summary, with the screen that tapping it opens.
    /// </summary>
    public class ProfileStatistic
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public Func<Task> Open { get; set; }
    }
}
