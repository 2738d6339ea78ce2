/*
 * Contract for switching the screen between landscape and portrait.
 */
namespace Valsano.Framework;

public interface IOrientationService
{
    void Landscape();
    void Portrait();
}
