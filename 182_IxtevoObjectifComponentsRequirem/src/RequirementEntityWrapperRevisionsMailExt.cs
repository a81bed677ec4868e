/*
 * Extension method on MailRevision that lists the MailDerivedReqRshp dependencies that have a mail
 * revision as a client, each wrapped with the given session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
[EntityWrapperExtension(typeof (MailRevision))]
public static class RequirementEntityWrapperRevisionsMailExt
{
  [ExtensionMethodWrapperType(typeof (MailDerivedReqRshpRevision))]
  [Subsets(typeof (IElementRevision), "Clients")]
  public static IList<MailDerivedReqRshpRevision> GetMailDerivedReqRshps(
    this MailRevision mailRevision,
    RiaSession session)
  {
    IList<MailDerivedReqRshpRevision> derivedReqRshpRevisionList = new List<MailDerivedReqRshpRevision>();
    // OfType drops any clients that are not IDomainDependencyRevision, and the rest are kept only
    // if their SubtypeName matches MailDerivedReqRshp. With no matches, an empty list is returned.
    foreach (IDomainDependencyRevision dependencyRevision in mailRevision.Clients.OfType<IDomainDependencyRevision>().Where<IDomainDependencyRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp"))
      derivedReqRshpRevisionList.Add(new MailDerivedReqRshpRevision(session, dependencyRevision));
    return derivedReqRshpRevisionList;
  }
}
