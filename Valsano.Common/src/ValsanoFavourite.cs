/*
 * A name and short name pair that identifies a favourite event.
 */
namespace Valsano.Common
{
    public class ValsanoFavourite
    {
        public string Name { get; set; }

        public string ShortName { get; set; }
    }
}
