using System.IO;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

/// <summary>
/// Shrinks a picture before it is uploaded.
/// </summary>
public interface IImageManager
{
	Task<Stream> ResizeImage(Stream stream, string fileExtension);
}
