/*
 * Lets the user pick several image files on Android and turns each into a PickerResult holding its
 * extension and an open read stream.
 */
using Valsano.Framework;
using Valsano.Models;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Valsano.Droid.Framework;

public class PickerService : IPickerService
{
    public async Task<IEnumerable<PickerResult>> PickPhotos(string title)
    {
        var images = new List<PickerResult>();
        // Only the Android entry is given, so the MIME filter limits the picker to JPEG, PNG and
        // GIF files there.
        var results = await FilePicker.PickMultipleAsync(new PickOptions
        {
            PickerTitle = title, 
            FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.Android, new List<string>{ "image/jpg", "image/jpeg", "image/png", "image/gif" } }
            })
        });
        // Streams are opened one after another and are not disposed here, so the caller owns each
        // returned stream.
        if (results == null)
            return images;
        // The extension is taken from the last dot and keeps it, so "photo.edit.jpg" yields
        // ".jpg".
        foreach (var result in results)
            images.Add(
                new PickerResult
                {
                    FileExtension = result.FileName.Substring(result.FileName.LastIndexOf('.')),
                    Stream = await result.OpenReadAsync()
                });

        return images;
    }
}
