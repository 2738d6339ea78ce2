/*
 * One row of a side-by-side summary, with a label and the text values for each side.
 */
namespace Valsano.Models
{
    public class SummaryComparison
    {
        public string Name { get; set; }
        public string Yours { get; set; }
        public string Theirs { get; set; }
    }
}
