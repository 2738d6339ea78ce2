namespace Valsano.Core.Managers;

/// <summary>
/// Items kept as JSON files by key.
/// </summary>
public interface ICacheManager
{
	void SaveItem<T>(string key, T item);
	T GetItem<T>(string key);
	void DeleteItem(string key);
}
