using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

/// <summary>
/// The runner's planned events by date, kept on the device and synced with the API.
/// </summary>
public interface IEventPlannerManager
{
	Dictionary<DateTime, EventPlannerItem> Items { get; }
	void ChangeItem(EventPlannerItem replacement);
	Task Load(bool force);
	Task Sync();
	EventPlannerItem CreateItem(int eventId, EventDate date, string notes, PlannerItemStatus status, List<PlannerTag> tags);
}
