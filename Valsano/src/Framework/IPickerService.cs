/*
 * Contract for asynchronously picking photos under a title, yielding picker results.
 */
using Valsano.Models;

namespace Valsano.Framework;

public interface IPickerService
{
    Task<IEnumerable<PickerResult>> PickPhotos(string title);
}
