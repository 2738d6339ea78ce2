using Valsano.Common;
using System.Collections.Generic;

namespace Valsano.Core.Managers;

/// <summary>
/// The user's favourite events, by name.
/// </summary>
public interface IValsanoFavouritesManager
{
	IList<ValsanoFavourite> FavouriteValsanos { get; }
	void AddFavourite(ValsanoFavourite valsanoFavourite);
	void RemoveFavourite(string name);
	bool FavouriteExists(string name);
}
