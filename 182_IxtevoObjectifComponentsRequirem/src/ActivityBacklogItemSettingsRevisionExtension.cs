/*
 * Extension methods on the ActivityBacklogItemSettings wrapper that fetch its stored revisions and
 * wrap each one in an ActivityBacklogItemSettingsRevision. Both methods check their arguments and
 * then ask the wrapped Instance for raw IDomainElementRevision objects. They keep only the
 * revisions whose SubtypeName matches the full ActivityBacklogItemSettings type name, so revisions
 * recorded under another subtype never surface as this wrapper type. The caller's session is
 * handed to every revision wrapper built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
public static class ActivityBacklogItemSettingsRevisionExtension
{
  public static ActivityBacklogItemSettingsRevision GetRevisionByRevisionPointId(
    this ActivityBacklogItemSettings wrapper,
    RiaSession session,
    long revisionPointId)
  {
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    // Zero is treated as an unset revision point and is rejected before any lookup.
    if (revisionPointId == 0L)
      throw new ArgumentException("RevisionPointId is not set.", nameof (revisionPointId));
    IDomainElementRevision elementRevision1 = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
    // A revision found at that point but recorded under another subtype yields null instead of a
    // wrapper. Null is also returned when no revision exists there.
    if (elementRevision1 != null && elementRevision1.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogItemSettings")
    {
      IDomainElementRevision elementRevision2 = elementRevision1;
      return new ActivityBacklogItemSettingsRevision(session, elementRevision2);
    }
    return null;
  }

  public static IList<ActivityBacklogItemSettingsRevision> GetRevisionsByRevisionTime(
    this ActivityBacklogItemSettings wrapper,
    RiaSession session,
    DateTime startRevisionTime,
    DateTime endRevisionTime)
  {
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    // Equal start and end times pass; only a start later than the end throws.
    if (startRevisionTime > endRevisionTime)
      throw new ArgumentException("Start revision time can't be bigger than end date.", nameof (startRevisionTime));
    IList<ActivityBacklogItemSettingsRevision> backlogItemSettingsRevisionList1 = new List<ActivityBacklogItemSettingsRevision>();
    // With no underlying instance there is nothing to query, so an empty list is returned rather
    // than null.
    if (wrapper.Instance == null)
      return backlogItemSettingsRevisionList1;
    foreach (IDomainElementRevision elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IDomainElementRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogItemSettings"))
      backlogItemSettingsRevisionList1.Add(new ActivityBacklogItemSettingsRevision(session, elementRevision));
    return backlogItemSettingsRevisionList1;
  }
}
