/*
 * Persists objects as files under one root folder, which is fetched from IStorageLocation on every
 * call. Save and Load use XmlSerializer, while the Json methods use Newtonsoft.Json. Both build
 * the file name as the given name plus ".json". An item must be read back by the same pair of
 * methods that wrote it, because the two formats differ.
 */
using System.Xml.Serialization;
using Valsano.Common;
using Newtonsoft.Json;

namespace Valsano.Data
{
    public class FileStorage : IStorage
    {
        private readonly IStorageLocation _storageLocation;
        public FileStorage(IStorageLocation storageLocation)
        {
            _storageLocation = storageLocation;
        }

        /// <summary>
        /// Uses XmlSerializer, so T needs a public parameterless constructor. For example,
        /// Filename.Stats becomes Stats.json in the root, and StreamWriter overwrites any earlier
        /// content.
        /// </summary>
        public void Save<T>(T item, Filename filename)
        {
            var writer = new XmlSerializer(typeof(T));

            using (var textWriter = new System.IO.StreamWriter(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), filename + ".json")))
            {
                writer.Serialize(textWriter, item);
            }
        }

        public T Load<T>(Filename filename)
        {
            var reader = new XmlSerializer(typeof(T));

            // Reading a name that was never saved throws from the StreamReader constructor.
            using (var textReader = new System.IO.StreamReader(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), filename + ".json")))
            {
                return (T)reader.Deserialize(textReader);
            }
        }

        public void SaveJson(object item, Filename filename)
        {
            // An empty subdirectory is skipped by Path.Combine, so the file lands directly in the
            // root folder.
            SaveJson(item, filename.ToString(), string.Empty);
        }

        public void SaveJson(object item, string filename, string subDirectory)
        {
            // The subdirectory must already exist, so call CreateDirectoryIfNotExists first;
            // WriteAllText replaces any existing file.
            System.IO.File.WriteAllText(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), subDirectory, filename + ".json"), JsonConvert.SerializeObject(item));
        }

        public T LoadJson<T>(Filename filename)
        {
            return LoadJson<T>(filename.ToString(), string.Empty);
        }

        public T LoadJson<T>(string filename, string subDirectory)
        {
            return JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), subDirectory, filename + ".json")));
        }

        public void DeleteJson(string filename, string subDirectory)
        {
            System.IO.File.Delete(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), subDirectory, filename + ".json"));
        }

        public string[] GetFiles(string subDirectory)
        {
            // Returns full paths for every file in the folder, including ones that are not .json,
            // so the folder and extension must be stripped before a name goes back to LoadJson or
            // DeleteJson.
            return System.IO.Directory.GetFiles(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), subDirectory));
        }

        public void CreateDirectoryIfNotExists(string subDirectory)
        {
            // Has no effect when the folder already exists, so it is harmless before each write.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(_storageLocation.GetLocalStorageFolder(), subDirectory));
        }
    }
}
