/*
 * Interface for holding a Patreon list that is loaded asynchronously and checking whether a
 * barcode belongs to it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valsano.Common;

namespace Valsano.Core.Managers
{
    public interface IPatreonManager
    {
        IList<Patreon> Patreons { get; set; }

        bool IsPatreon(string barcode);

        Task LoadPatreons();
    }
}
