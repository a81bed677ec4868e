/*
 * Extension methods that load past states of an EarnedValueTreeMapChartInstance and wrap them as
 * EarnedValueTreeMapChartInstanceRevision objects bound to the caller's session. Both methods
 * check their arguments first, then ask the wrapper's Instance for stored revisions and keep only
 * those whose SubtypeName is exactly the EarnedValueTreeMapChartInstance type name. A revision of
 * another subtype is dropped: the single lookup returns null and the time query leaves it out of
 * the list. The session given here is the one each revision later uses for its Package and
 * ViewGroupReferenceItems queries.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// <see cref="EarnedValueTreeMapChartInstance"/> Revision wrapper extensions.
    /// </summary>
    static public class EarnedValueTreeMapChartInstanceRevisionExtension
    {

/// <summary>
/// Get a revision of this wrapper at given revision point Id.
/// </summary>
static public EarnedValueTreeMapChartInstanceRevision GetRevisionByRevisionPointId(this EarnedValueTreeMapChartInstance wrapper, RiaSession session, long revisionPointId)
{
    // A null argument is raised as ArgumentException carrying the parameter name, not
    // ArgumentNullException, so handlers catching only the latter miss it.
    if (wrapper == null)
    {
        throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
    }

    if (session == null)
    {
        throw new System.ArgumentException("RiaSession cannot be null.", "session");
    }

    // Zero means the id was never set; any other value, negative included, goes on to the lookup.
    if (revisionPointId == 0)
    {
        throw new System.ArgumentException("RevisionPointId is not set.", "revisionPointId");
    }

    var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
    // This is an exact, case-sensitive match on the full type name, so a revision stored under
    // another subtype yields null rather than an exception.
    if(revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance")
    {
        return new EarnedValueTreeMapChartInstanceRevision(session, revision);
    }
    return null;
}

/// <summary>
/// Get revisions of this wrapper between given time range.
/// </summary>
static public IList<EarnedValueTreeMapChartInstanceRevision> GetRevisionsByRevisionTime(this EarnedValueTreeMapChartInstance wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
{
    if (wrapper == null)
    {
        throw new System.ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
    }

    if (session == null)
    {
        throw new System.ArgumentException("RiaSession cannot be null.", "session");
    }

    // Equal start and end times pass; only a start later than the end is rejected.
    if(startRevisionTime > endRevisionTime)
    {
        throw new System.ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
    }

    IList<EarnedValueTreeMapChartInstanceRevision> revisions = new List<EarnedValueTreeMapChartInstanceRevision>();

    // When Instance is not an IElement, an empty list comes back and no revision query is made.
    var element = wrapper.Instance as IElement;
    if (element == null)
    {
        return revisions;
    }

    // Matches are added in the order the lookup returns them.
    foreach (var elementRevision in wrapper.Instance
                                           .GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance"))
    {
        revisions.Add(new EarnedValueTreeMapChartInstanceRevision(session, elementRevision));
    }

    return revisions;
}

    }
}
