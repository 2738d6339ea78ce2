/*
 * Contract for persisting objects to files. The Filename overloads address fixed files in the root
 * folder, while the string overloads take any name inside a subfolder.
 */
namespace Valsano.Data
{
    public interface IStorage
    {
        void Save<T>(T item, Filename filename);

        T Load<T>(Filename filename);

        void SaveJson(object item, Filename filename);

        void SaveJson(object item, string filename, string subDirectory);

        T LoadJson<T>(Filename filename);

        T LoadJson<T>(string filename, string subDirectory);

        void DeleteJson(string filename, string subDirectory);

        string[] GetFiles(string subDirectory);

        void CreateDirectoryIfNotExists(string subDirectory);
    }
}
