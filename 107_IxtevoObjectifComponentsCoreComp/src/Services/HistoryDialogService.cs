using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

/// <summary>
/// Represents a service which serves logic for our history dialog
/// </summary>
public static class HistoryDialogService
{
    /// <summary>
    /// This service will highlight the most recent <see cref="ElementHistoryEntryViewModel"/>.
    /// It's for a special scenario: we open a history dialog from an element's version dialog.
    ///
    /// So we are in the scenario: The user wants to know what happened to an element since a specific revision.
    ///
    /// That's why we want to highlight the latest <see cref="Ixtevo.RiaFramework.RiaViewData.EntityOperationInfo"/>
    /// before our <paramref name="currentRevisionEntityId"/>.
    /// </summary>
    /// <param name="historyEntries">a collection of different <see cref="Ixtevo.RiaFramework.RiaViewData.EntityOperationInfo"/>, which happend to an <see cref="Ixtevo.RiaFramework.RiaViewData.Element"/></param>
    /// <param name="currentRevisionEntityId">the revisionId of the revision, for which we want to highlight the most recent history entry before that revision</param>
    public static void HighlightNewestEntryBeforeRevision(IEnumerable<ElementHistoryEntryViewModel> historyEntries, RevisionEntityId currentRevisionEntityId)
    {
        // Entries with a non-revision EntityId are ignored. An entry at exactly the current
        // revision point counts as "before" it. With points 3, 7 and 9 and a current point of 7,
        // the entry at 7 is highlighted.
        var highlightedHistoryEntry = historyEntries
                .Where(he => he is not null &&
                              he.EntityId is RevisionEntityId revisionEntityId &&
                              revisionEntityId.RevisionPointId <= currentRevisionEntityId.RevisionPointId)
                .OrderByDescending(he => he.EntityId is RevisionEntityId revisionEntityId ? revisionEntityId.RevisionPointId : 0L)
                .FirstOrDefault();

        // At most one entry is marked. Other entries' flags are left untouched, and an empty or
        // non-matching input highlights nothing.
        if (highlightedHistoryEntry is not null)
        {
            highlightedHistoryEntry.IsHighlighted = true;
        }
    }
}
