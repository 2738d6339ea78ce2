/*
 * Resizes an image to a fixed bound after applying its orientation, then re-encodes it in the
 * format named by its file extension.
 */
namespace Valsano.Core.Managers
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using SixLabors.ImageSharp;
    using SixLabors.ImageSharp.Formats;
    using SixLabors.ImageSharp.Formats.Gif;
    using SixLabors.ImageSharp.Formats.Jpeg;
    using SixLabors.ImageSharp.Formats.Png;
    using SixLabors.ImageSharp.Processing;

    public class ImageManager : IImageManager
    {
        public async Task<Stream> ResizeImage(Stream stream, string fileExtension)
        {
            var output = new MemoryStream();

            using (var image = Image.Load(stream))
            {
                var isLandscape = image.Width > image.Height;
                // Landscape images get width 2048 and others height 1536; ImageSharp treats a 0
                // dimension as keeping the aspect ratio. Example: 4000×3000 gives 2048×1536,
                // 3000×4000 gives 1152×1536.
                var actualWidth = isLandscape ? 2048 : 0;
                var actualHeight = isLandscape ? 0 : 1536;
                
                image.Mutate(x => x.AutoOrient());
                image.Mutate(x => x.Resize(actualWidth, actualHeight));
                await image.SaveAsync(output, this.GetEncoder(fileExtension));
                // Rewound so the caller, who owns the returned stream, reads from the start.
                output.Position = 0;
                return output;
            }
        }

        /// <summary>
        /// Matches the extension with its leading dot, ignoring case; any other extension throws
        /// NotSupportedException.
        /// </summary>
        private IImageEncoder GetEncoder(string fileExtension)
        {
            switch (fileExtension.ToLower())
            {
                case ".png": return new PngEncoder();
                case ".jpg": return new JpegEncoder();
                case ".jpeg": return new JpegEncoder();
                case ".gif": return new GifEncoder();
                default: throw new NotSupportedException("Image file extension is not supported");
            }
        }
    }
}
