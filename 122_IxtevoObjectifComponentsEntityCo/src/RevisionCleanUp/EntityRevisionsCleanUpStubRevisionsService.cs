/*
 * Runs the base clean-up over a list of element Uuids, with log lines labelled "stub revisions".
 * After the hierarchy is collected, it asks the cache manager to reset the DeletedRevisionStub
 * flags.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp
{
  public class EntityRevisionsCleanUpStubRevisionsService : EntityRevisionCleanUpServiceBase
  {
    public EntityRevisionsCleanUpStubRevisionsService(RiaSession session, IList<Guid> contextElementUuids) :
      base(session, contextElementUuids)
    {
      _executionContext = "stub revisions";
    }

    protected override void OnEntityRevisionsInHierarchyCollected()
    {
      // Runs before reference resolution, so only revisions collected from the hierarchy are
      // reset; revisions added while references are resolved keep their flags.
      CacheManager.ResetDeletedRevisionStubFlags();
    }

    protected override string GetExecutionContext()
    {
      return _executionContext;
    }

    private readonly string _executionContext;
  }
}
