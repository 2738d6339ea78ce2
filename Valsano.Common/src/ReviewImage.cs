/*
 * Image attached to a review, with remote URLs, a new-image flag and optionally the raw bytes.
 */
using System;
using System.IO;

namespace Valsano.Common
{
    public class ReviewImage
    {
        /// <summary>
        /// Wraps Bitmap in a new MemoryStream on each call; a null Bitmap makes the MemoryStream
        /// constructor throw.
        /// </summary>
        public Stream OpenReadStream()
        {
            return new MemoryStream(Bitmap);
        }

        public string Id { get; set; }
        public string FileExtension { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Url { get; set; }
        public string ThumbnailUrl { get; set; }
        public bool IsNew { get; set; }
        public byte[] Bitmap { get; set; }
    }
}
