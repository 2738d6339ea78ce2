/*
 * Region with a numeric id and a display name.
 */
namespace Valsano.Common
{
    public class ValsanoRegion
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
