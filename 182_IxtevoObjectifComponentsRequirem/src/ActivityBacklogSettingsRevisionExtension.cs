/*
 * Extension methods that give an ActivityBacklogSettings wrapper access to its history: either the
 * one revision at a given revision point, or every revision inside a time window. Raw
 * IDomainElementRevision results from the wrapped Instance are filtered by SubtypeName against the
 * full ActivityBacklogSettings type name. The matching results are wrapped as
 * ActivityBacklogSettingsRevision objects that share the caller's session.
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
public static class ActivityBacklogSettingsRevisionExtension
{
  public static ActivityBacklogSettingsRevision GetRevisionByRevisionPointId(
    this ActivityBacklogSettings wrapper,
    RiaSession session,
    long revisionPointId)
  {
    // Null arguments are reported as ArgumentException, not ArgumentNullException, with the
    // offending parameter named.
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    if (revisionPointId == 0L)
      throw new ArgumentException("RevisionPointId is not set.", nameof (revisionPointId));
    IDomainElementRevision elementRevision1 = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
    // Returns null both when no revision exists at the point and when the revision there belongs
    // to another subtype.
    if (elementRevision1 != null && elementRevision1.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogSettings")
    {
      IDomainElementRevision elementRevision2 = elementRevision1;
      return new ActivityBacklogSettingsRevision(session, elementRevision2);
    }
    return null;
  }

  public static IList<ActivityBacklogSettingsRevision> GetRevisionsByRevisionTime(
    this ActivityBacklogSettings wrapper,
    RiaSession session,
    DateTime startRevisionTime,
    DateTime endRevisionTime)
  {
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    // A zero-length window, with start equal to end, is accepted; only a reversed window throws.
    if (startRevisionTime > endRevisionTime)
      throw new ArgumentException("Start revision time can't be bigger than end date.", nameof (startRevisionTime));
    IList<ActivityBacklogSettingsRevision> backlogSettingsRevisionList1 = new List<ActivityBacklogSettingsRevision>();
    if (wrapper.Instance == null)
      return backlogSettingsRevisionList1;
    // Revisions are added in the order the underlying query yields them, and non-matching subtypes
    // are skipped. The list may therefore be empty, but it is never null.
    foreach (IDomainElementRevision elementRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IDomainElementRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogSettings"))
      backlogSettingsRevisionList1.Add(new ActivityBacklogSettingsRevision(session, elementRevision));
    return backlogSettingsRevisionList1;
  }
}
