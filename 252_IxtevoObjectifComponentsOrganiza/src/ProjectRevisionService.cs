/*
 * Publishes or unpublishes a project revision by setting IsPublished on the RevisionPoint that the
 * revision refers to, touching it and saving it through the session. ExecuteCommand chooses
 * between the two handlers by operation id; both return null and differ only in the flag value
 * they write.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices
{
  public class ProjectRevisionService : IModelService
  {
    public ViewData PublishRevision(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ProjectRevision revision = contextEntity as ProjectRevision;
      // A context entity that is not a ProjectRevision ends the command without any change.
      if (revision == null)
        return null;
      // The revision point is loaded through an EntityId built from the RevisionPoint type and the
      // revision's IElementRevisionPointId turned into a string.
      RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint),revision.IElementRevisionPointId.ToString()));
      revisionPoint.IsPublished = true;
      revisionPoint.Touch();
      session.SaveOrUpdate(revisionPoint);
      return null;
    }

    public ViewData UnpublishRevision(RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ProjectRevision revision = contextEntity as ProjectRevision;
      if (revision == null)
        return null;
      RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), revision.IElementRevisionPointId.ToString()));
      revisionPoint.IsPublished = false;
      revisionPoint.Touch();
      session.SaveOrUpdate(revisionPoint);
      return null;
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
      IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData result = null;

      if (operationId == "PublishRevision")
      {
        result = PublishRevision(session, contextEntity, inputViewDatas, filter);
      }
      else if (operationId == "UnpublishRevision")
      {
        result = UnpublishRevision(session, contextEntity, inputViewDatas, filter);
      }
      else
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));

      return result;
    }
  }
}
