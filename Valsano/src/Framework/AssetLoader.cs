/*
 * Reads a file bundled in the app package through the MAUI file system and returns its whole text,
 * closing both the stream and the reader once the read finishes.
 */
using Microsoft.Maui.Storage;
using Valsano.Core.Framework;
using System.IO;
using System.Threading.Tasks;

namespace Valsano.Framework
{
    public class AssetLoader : IAssetLoader
    {
        public async Task<string> Load(string filename)
        {
            using (var stream = await FileSystem.Current.OpenAppPackageFileAsync(filename))
            using (var streamReader = new StreamReader(stream))
                return await streamReader.ReadToEndAsync();
        }
    }
}
