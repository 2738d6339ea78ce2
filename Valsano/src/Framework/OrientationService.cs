/*
 * Forwards landscape and portrait requests to the IOrientationService implementation resolved from
 * DependencyService on every call.
 */
using Microsoft.Maui.Controls;

namespace Valsano.Framework
{
    public class OrientationService : IOrientationService
    {
        public void Landscape()
        {
            DependencyService.Get<IOrientationService>().Landscape();
        }

        public void Portrait()
        {
            DependencyService.Get<IOrientationService>().Portrait();
        }
    }
}
