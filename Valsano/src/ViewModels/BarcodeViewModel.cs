/*
 * Shows a runner's barcode as text and as a QR image. On activation it may raise screen
 * brightness. It then draws the barcode for the preset Athlete, or for the manager's active user
 * with a selector to switch users, or shows a log-in prompt when there is neither. Deactivation
 * hands the saved brightness back to the service. SelectUser lets the person pick another stored
 * user. Each of these paths ends in GenerateBarcode, which sets the name, the code text and the
 * image together.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Core.Managers;
using Valsano.Framework;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Formats.Png;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using Application = Microsoft.Maui.Controls.Application;
using Color = SixLabors.ImageSharp.PixelFormats.Rgba32;
using Pen = SixLabors.ImageSharp.PixelFormats.Rgba32;

namespace Valsano.ViewModels;

public class BarcodeViewModel : Screen
{
    public const string Name = "Barcode";
    public const string Icon = "qr_code_dark.png";

    /// <summary>
    /// These sizes are requested from the QR writer; the image itself takes the matrix's own width
    /// and height.
    /// </summary>
    private const int QrCodeBarcodeWidth = 600;
    private const int QrCodeBarcodeHeight = 600;

    private string _athleteName;
    private string _athleteBarcode;
    private ImageSource _barcodeImage;
    private bool _showAthleteSelector;
    /// <summary>
    /// Holds what SetBrightness returned when the screen was set to full brightness (1) on
    /// activation, and is handed back on deactivation; it only changes when the brightness setting
    /// is on.
    /// </summary>
    private float _originalBrightness;

    private readonly IValsanoUserManager _valsanoUserManager;
    private readonly IDialogProvider _dialogProvider;
    private readonly IBrightnessService _brightnessService;
    private readonly IValsanoSettingsManager _valsanoSettingsManager;

    public string AthleteName
    {
        get
        {
            return _athleteName;
        }
        set
        {
            _athleteName = value;
            NotifyOfPropertyChange(() => AthleteName);
        }
    }

    public string AthleteBarcode
    {
        get
        {
            return _athleteBarcode;
        }
        set
        {
            _athleteBarcode = value;
            NotifyOfPropertyChange(() => AthleteBarcode);
        }
    }

    public ImageSource BarcodeImage
    {
        get
        {
            return _barcodeImage;
        }
        set
        {
            _barcodeImage = value;
            NotifyOfPropertyChange(() => BarcodeImage);
        }
    }

    public bool ShowAthleteSelector
    {
        get
        {
            return _showAthleteSelector;
        }
        set
        {
            _showAthleteSelector = value;
            NotifyOfPropertyChange(() => ShowAthleteSelector);
        }
    }

    public User? Athlete { get; set; }

    public BarcodeViewModel(IValsanoUserManager valsanoUserManager,
        IDialogProvider dialogProvider,
        IBrightnessService brightnessService,
        IValsanoSettingsManager valsanoSettingsManager)
    {
        _valsanoUserManager = valsanoUserManager;
        _dialogProvider = dialogProvider;
        _brightnessService = brightnessService;
        _valsanoSettingsManager = valsanoSettingsManager;

        DisplayName = Name;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if (_valsanoSettingsManager.Settings.IncreaseBrightnessForBarcode)
        {
            _originalBrightness = _brightnessService.SetBrightness(1);
        }

        if (Athlete != null)
        {
            GenerateBarcode(Athlete);
        }
        else
        {
            // The selector only appears when no athlete was preset and someone is logged in; with
            // a preset Athlete the flag keeps its earlier value.
            ShowAthleteSelector = _valsanoUserManager.ActiveUser != null;

            if (ShowAthleteSelector)
            {
                GenerateBarcode(_valsanoUserManager.ActiveUser);
            }
            else
            {
                AthleteName = "Please log in to see your barcode";
            }
        }

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // The setting is read again here, so brightness is restored only if the setting is still
        // enabled at deactivation.
        if (_valsanoSettingsManager.Settings.IncreaseBrightnessForBarcode)
        {
            _ = _brightnessService.SetBrightness(_originalBrightness);
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public async void SelectUser()
    {
        // A copy of the user list is taken so the match below uses the same users that were shown
        // in the dialog.
        var users = new List<User>(_valsanoUserManager.Users);

        var selection = await _dialogProvider.ShowAlert("Athlete", users.Select(x => x.Name));

        // A cancelled dialog or a name not in the list changes nothing; with duplicate names the
        // first matching user is used.
        if (selection != null && users.Any(x => x.Name == selection))
        {
            GenerateBarcode(users.First(x => x.Name == selection));
        }
    }

    private void GenerateBarcode(User user)
    {
        AthleteName = user.Name;
        AthleteBarcode = user.FormattedBarcode;

        // If encoding or drawing fails, the name and code text are already updated but
        // BarcodeImage keeps its previous image.
        try
        {
            var qrCodeWriter = new QRCodeWriter();

            BitMatrix qrCodeBitMatrix = qrCodeWriter.encode(user.FormattedBarcode, BarcodeFormat.QR_CODE, QrCodeBarcodeWidth, QrCodeBarcodeHeight);

            Image<Color> qrCodeImage = new Image<Color>(qrCodeBitMatrix.Width, qrCodeBitMatrix.Height);
            Pen darkColour = Pen.ParseHex("#ffffff");
            Pen lightColour = Pen.ParseHex("#000000");
            Pen transparentColour = new Pen(0, 0, 0, 0);

            var theme = Application.Current.RequestedTheme;

            for (int width = 0; width < qrCodeBitMatrix.Width; width++)
            {
                for (int height = 0; height < qrCodeBitMatrix.Height; height++)
                {
                    // Set modules become opaque black (lightColour) in the light theme and white
                    // (darkColour) in any other theme; unset modules are fully transparent, so the
                    // page background shows through.
                    qrCodeImage[width, height] = theme == AppTheme.Light ? (qrCodeBitMatrix[width, height] ? lightColour : transparentColour) :
                        (qrCodeBitMatrix[width, height] ? darkColour : transparentColour);
                }
            }

            MemoryStream memoryStream = new MemoryStream();
            qrCodeImage.Save(memoryStream, new PngEncoder());
            // The stream is rewound after the PNG is written so the image source reads it from the
            // start.
            memoryStream.Position = 0;

            BarcodeImage = ImageSource.FromStream(() => memoryStream);
        }
        catch
        {
            // ignored
        }
    }
}
