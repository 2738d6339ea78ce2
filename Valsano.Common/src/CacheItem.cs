/*
 * Wraps a cached value of any type with its last-modified time.
 */
namespace Valsano.Common
{
    public class CacheItem<T>
    {
        public DateTime LastModifiedDate { get; set; }
        public T Value { get; set; }
    }
}
