// The phone's stand-in: plain device services where the platform project would register its own,
// noting what they would do.
using Caliburn.Micro;
using Microsoft.Maui.Controls;
using Valsano.Framework;
using Valsano.Models;

namespace Valsano.Host;

public static class Platform
{
    /// <summary>
    /// Registers the device services after the App has registered its own, as a platform does.
    /// </summary>
    public static void Register(SimpleContainer container)
    {
        container.Instance<IBrightnessService>(new HostBrightness());
        container.Instance<IPickerService>(new HostPicker());
        DependencyService.RegisterSingleton<IAppRating>(new HostAppRating());
        DependencyService.RegisterSingleton<IOrientationService>(new HostOrientation());
    }

    private sealed class HostBrightness : IBrightnessService
    {
        private float _brightness = 0.5f;

        public float SetBrightness(float brightness)
        {
            var previous = _brightness;
            _brightness = brightness;
            DeviceServices.Opened.Enqueue($"brightness {brightness}");
            return previous;
        }
    }

    /// <summary>
    /// A pick hands back every picture in the data folder's Pictures folder, as if the user chose
    /// them all; with no such folder it finds none.
    /// </summary>
    private sealed class HostPicker : IPickerService
    {
        public Task<IEnumerable<PickerResult>> PickPhotos(string title)
        {
            var folder = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "Pictures");
            var pictures = Directory.Exists(folder) ? Directory.GetFiles(folder).Order().ToList() : new List<string>();
            DeviceServices.Opened.Enqueue($"photo picker {title}: {pictures.Count} pictures");
            return Task.FromResult<IEnumerable<PickerResult>>(pictures.Select(x => new PickerResult { FileExtension = Path.GetExtension(x), Stream = File.OpenRead(x) }).ToList());
        }
    }

    private sealed class HostAppRating : IAppRating
    {
        public void ShowAppStoreRatingPage() => DeviceServices.Opened.Enqueue("store rating page");

        public void ShowInAppRatingDialog() => DeviceServices.Opened.Enqueue("rating dialog");
    }

    private sealed class HostOrientation : IOrientationService
    {
        public void Landscape() => DeviceServices.Opened.Enqueue("landscape");

        public void Portrait() => DeviceServices.Opened.Enqueue("portrait");
    }
}
