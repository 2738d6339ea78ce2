/*
 * Keeps favourites in memory as a copy of the settings list, and after each add or remove writes a
 * fresh copy back to settings and saves. Additions re-sort the list by short name, while removal
 * and lookup match on full name.
 */
using Valsano.Common;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Core.Managers
{
    public class ValsanoFavouritesManager : IValsanoFavouritesManager
    {
        private readonly IValsanoSettingsManager _settingsManager;
        
        public IList<ValsanoFavourite> FavouriteValsanos { get; private set; }

        public ValsanoFavouritesManager(IValsanoSettingsManager settingsManager)
        {
            _settingsManager = settingsManager;

            // Because this is a copy, changes made here only reach settings through the explicit
            // write-backs below.
            FavouriteValsanos = new List<ValsanoFavourite>(_settingsManager.Settings.ValsanoFavourites);
        }

        public void AddFavourite(ValsanoFavourite valsanoFavourite)
        {
            // Add favourite
            FavouriteValsanos.Add(valsanoFavourite);

            // Reorder
            FavouriteValsanos = FavouriteValsanos.OrderBy(x => x.ShortName).ToList();

            // Save
            _settingsManager.Settings.ValsanoFavourites = FavouriteValsanos.ToList();
            _settingsManager.Save();
        }

        public void RemoveFavourite(string name)
        {
            // Every favourite with the given name is removed, and settings are saved even when
            // nothing matched.
            FavouriteValsanos = FavouriteValsanos.Where(x => x.Name != name).ToList();
            _settingsManager.Settings.ValsanoFavourites = FavouriteValsanos.ToList();
            _settingsManager.Save();
        }

        public bool FavouriteExists(string name)
        {
            return FavouriteValsanos.Any(x => x.Name == name);
        }
    }
}
