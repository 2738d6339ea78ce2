/*
 * Paging state: whether more items exist and the cursor string for them.
 */
namespace Valsano.Common
{
    public class Paging
    {
        public bool MoreItems { get; set; }
        public string Cursor { get; set; }
    }
}
