/*
 * The four banner variants: info, warning, danger and success.
 */
namespace Valsano.Models;

public enum BannerViewVariant
{
    Info,
    Warning,
    Danger,
    Success
}
