/*
 * An image attached to a review. It is either an existing image loaded by its thumbnail URL, or a
 * new one held in memory.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Maui.Controls;

namespace Valsano.Models
{
    public class WriteReviewImage
    {
        public string Id { get; set; }
        public bool IsNew { get; set; }
        public string ThumbnailUrl { get; set; }
        public byte[] Bitmap { get; set; }
        public string FileExtension { get; set; }
        /// <summary>
        /// ThumbnailUrl must be an absolute URI for existing images. For new images, each load gets
        /// a fresh MemoryStream over Bitmap.
        /// </summary>
        public ImageSource Source => !IsNew ? ImageSource.FromUri(new Uri(ThumbnailUrl)) : ImageSource.FromStream(() => new MemoryStream(Bitmap));
    }
}
