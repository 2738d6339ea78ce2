using Valsano.Data;
using static System.Environment;

namespace Valsano.Framework
{
    /// <summary>
    /// Picks the base folder for app files and data.
    /// </summary>
    public class StorageLocation : IStorageLocation
    {
        readonly string _basePath = GetFolderPath(SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Gets the directory in which to store application files and data.
        /// </summary>
        /// <returns>The local storage folder.</returns>
        public string GetLocalStorageFolder()
        {
            // On Android a ".local/share" subfolder under the base path is preferred when it
            // already exists; otherwise the base path itself is used, and no folder is created
            // here.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                var possibleFldr = Path.Combine(_basePath, ".local/share");

                if (Path.Exists(possibleFldr))
                {
                    return possibleFldr;
                }
            }

            return _basePath;
        }
    }
}
