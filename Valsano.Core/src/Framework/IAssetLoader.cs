using System.Threading.Tasks;

namespace Valsano.Core.Framework;

/// <summary>
/// Reads a file bundled with the app, whole, as text.
/// </summary>
public interface IAssetLoader
{
	Task<string> Load(string filename);
}
