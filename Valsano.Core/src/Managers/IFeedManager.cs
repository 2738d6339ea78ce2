using Valsano.Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

/// <summary>
/// Friends' recent activities, and a runner's full profile built from the API.
/// </summary>
public interface IFeedManager
{
	FriendsFeed GetSavedFriendsFeed();
	Task<ValsanoApiResponse<IList<Event>>> GetFriendsFeed(CancellationToken cancellationToken);
	Task<ValsanoApiResponse<ValsanonerDetailed>> GetValsanoner(string barcode);
}
