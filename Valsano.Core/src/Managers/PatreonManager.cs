/*
 * Holds the list of patrons, loaded once from the patreons.json asset and then queried by barcode.
 * LoadPatreons must finish before IsPatreon is called, because the list is null until then.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Core.Framework;
using Newtonsoft.Json;

namespace Valsano.Core.Managers
{
    public class PatreonManager : IPatreonManager
    {
        private readonly IAssetLoader _assetLoader;

        public IList<Patreon> Patreons { get; set; }

        public PatreonManager(IAssetLoader assetLoader)
        {
            _assetLoader = assetLoader;
        }

        public bool IsPatreon(string barcode)
        {
            return Patreons.Any(x => x.Barcode == barcode);
        }

        public async Task LoadPatreons()
        {
            // Once the list is loaded, later calls return at once without reading the asset again.
            if (Patreons != null)
            {
                return;
            }

            try
            {
                var patreonJson = await _assetLoader.Load("patreons.json");
                Patreons = JsonConvert.DeserializeObject<List<Patreon>>(patreonJson);
            }
            catch (System.Exception)
            {
                // Any failure while loading or parsing leaves an empty list, so IsPatreon then
                // returns false for every barcode.
                Patreons = new List<Patreon>();
            }
        }
    }
}
