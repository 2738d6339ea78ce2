/*
 * Holds a set of review images; the title starts empty and takes ShortName on each activation.
 */
using Caliburn.Micro;
using Valsano.Common;

namespace Valsano.ViewModels;

public class ReviewImagesViewModel : Screen
{
    public string ShortName { get; set; }
    
    public IEnumerable<ReviewImage> Images { get; set; }

    public ReviewImagesViewModel()
    {
        this.DisplayName = string.Empty;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        DisplayName = ShortName;
        return base.OnActivateAsync(cancellationToken);
    }
}
