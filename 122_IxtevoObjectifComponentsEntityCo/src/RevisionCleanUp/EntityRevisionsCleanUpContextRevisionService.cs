/*
 * Runs the base clean-up unchanged for a single context element Uuid and labels every log line
 * with that Uuid, e.g. "context revision with '<uuid>' unique identifier".
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp
{
  public class EntityRevisionsCleanUpContextRevisionService : EntityRevisionCleanUpServiceBase
  {
    public EntityRevisionsCleanUpContextRevisionService(RiaSession session, Guid contextElementUuid) :
      base(session, contextElementUuid)
    {
      _executionContext = $"context revision with '{contextElementUuid}' unique identifier";
    }

    protected override string GetExecutionContext()
    {
      return _executionContext;
    }

    private readonly string _executionContext;
  }
}
