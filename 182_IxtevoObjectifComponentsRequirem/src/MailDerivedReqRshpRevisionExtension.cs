/*
 * Extension methods on a MailDerivedReqRshp wrapper that read its history as dependency revisions:
 * either the one at a given revision point, or all those in a time window. Each result from the
 * wrapped Instance is kept only if its SubtypeName is the full MailDerivedReqRshp type name. Each
 * kept result is then wrapped as a MailDerivedReqRshpRevision with the caller's session.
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
public static class MailDerivedReqRshpRevisionExtension
{
  public static MailDerivedReqRshpRevision GetRevisionByRevisionPointId(
    this MailDerivedReqRshp wrapper,
    RiaSession session,
    long revisionPointId)
  {
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    // A revision point id of zero counts as unset and throws before the instance is consulted.
    if (revisionPointId == 0L)
      throw new ArgumentException("RevisionPointId is not set.", nameof (revisionPointId));
    IDomainDependencyRevision dependencyRevision1 = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
    // Null comes back when no revision exists at that point, or when the revision there was
    // recorded under a different subtype.
    if (dependencyRevision1 != null && dependencyRevision1.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp")
    {
      IDomainDependencyRevision dependencyRevision2 = dependencyRevision1;
      return new MailDerivedReqRshpRevision(session, dependencyRevision2);
    }
    return null;
  }

  public static IList<MailDerivedReqRshpRevision> GetRevisionsByRevisionTime(
    this MailDerivedReqRshp wrapper,
    RiaSession session,
    DateTime startRevisionTime,
    DateTime endRevisionTime)
  {
    if (wrapper == null)
      throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof (wrapper));
    if (session == null)
      throw new ArgumentException("RiaSession cannot be null.", nameof (session));
    if (startRevisionTime > endRevisionTime)
      throw new ArgumentException("Start revision time can't be bigger than end date.", nameof (startRevisionTime));
    IList<MailDerivedReqRshpRevision> derivedReqRshpRevisionList1 = new List<MailDerivedReqRshpRevision>();
    // An absent instance gives an empty list instead of an exception.
    if (wrapper.Instance == null)
      return derivedReqRshpRevisionList1;
    // For example, if the window holds three dependency revisions and one of them has another
    // subtype, the list holds the other two, in the query's order.
    foreach (IDomainDependencyRevision dependencyRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where<IDomainDependencyRevision>(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp"))
      derivedReqRshpRevisionList1.Add(new MailDerivedReqRshpRevision(session, dependencyRevision));
    return derivedReqRshpRevisionList1;
  }
}
