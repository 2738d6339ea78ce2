/*
 * Supplies the root folder from which FileStorage builds every file path.
 */
namespace Valsano.Data
{
    public interface IStorageLocation
    {
        string GetLocalStorageFolder();
    }
}
