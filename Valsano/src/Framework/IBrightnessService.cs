/*
 * Contract for setting screen brightness and returning a float result.
 */
namespace Valsano.Framework;

public interface IBrightnessService
{
    float SetBrightness(float brightness);
}
