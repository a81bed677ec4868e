/*
 * After a pattern is created or extended by a pattern, and the import is not a copy, this runs the
 * entry-state actions and then the state actions of each inserted element that has a current
 * state. Inserted ids are filtered to element ids, loaded through EntityService and ordered by
 * HierarchicalOwnerId before any action runs. A failure on one element is logged, and the loop
 * goes on to the next element.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.PostImportServices
{
  public class ExecuteStateActionsOnApplyPatternPostImportService :PostImportServiceBase
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof(ExecuteStateActionsOnApplyPatternPostImportService));

    /// <inheritdoc/>
    public override long ExecutionOrder => 11;

    /// <inheritdoc/>
    public override bool RequiresFlush => true;

    /// <inheritdoc/>
    public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
    {
      var importType = importContextBase.Configuration.ImportType;
      return (importType == ImportType.CreatePattern ||
        importType == ImportType.ExtendByPattern) &&
        !importContextBase.Configuration.IsCopyOperation;
    }

    public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntityIds,
      IEnumerable<EntityId> updatedEntityIds, IEnumerable<EntityId> deletedEntityIds)
    {
      // The query is lazy, so the elements are loaded when the foreach starts. OrderBy then sorts
      // all of them by the owner id value before the first element is handled.
      var elementsOrderedByHierarchy = insertedEntityIds
        .Where(id => id.EntitySuperTypeId == typeof(IElement).FullName)
        .Select(id => EntityService.QueryEntity<IElement>(session,id))
        .OrderBy(e => e.HierarchicalOwnerId);

      foreach (var element in elementsOrderedByHierarchy)
      {
        // An element with no current state has no state actions to run, so it is skipped.
        if (element.CurrentState == null)
        {
          continue;
        }

        try
        {
          // For each element, the entry actions of its state run first and the actions of the
          // state itself run second.
          ActionHandler.ExecuteActions(session, element, null, InvokeType.EntryStateAction);
          ActionHandler.ExecuteActions(session, element, null, InvokeType.StateAction);
        }
        catch (Exception e)
        {
          // The exception is logged and swallowed so that one failing element does not stop the
          // actions of the remaining elements.
          _logger.Error(e.Message, e);
        }
      }
    }
  }
}
