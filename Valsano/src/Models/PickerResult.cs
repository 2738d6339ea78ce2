/*
 * Pairs a picked file's stream with its extension. This class does not dispose the stream.
 */
using System.IO;

namespace Valsano.Models
{
    public class PickerResult
    {
        public string FileExtension { get; set; }
        public Stream Stream { get; set; }
    }
}
