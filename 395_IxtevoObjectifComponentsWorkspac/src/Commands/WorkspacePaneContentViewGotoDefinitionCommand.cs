/*
 * Navigates from a workspace pane's content to its definition in the browser. GetGotoEntityId
 * picks the target id: a dynamic hierarchical query grid's context query id, a query id whose
 * super type is IElement, or else the view model's entity id. The command's Execute passes that id
 * to GotoDefinitionService.GotoDefinition. The public Execute overload instead returns the view
 * model from QueryContextBrowser, unwrapping pane contents first. CanExecute requires
 * CanShowGotoDefinition to accept the content before the base access check runs.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(1100)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class WorkspacePaneContentViewGotoDefinitionCommand : ViewModelCommand<WorkspacePaneContentViewModel>
  {
    public override void Execute(WorkspacePaneContentViewModel contextViewModel, object contextView)
    {
      if (contextViewModel == null)
        return;

      ViewModel vm = contextViewModel.Content;
      EntityId entityId = GetGotoEntityId(vm);
      if (entityId == null)
        return;

      GotoDefinitionService.GotoDefinition(vm, entityId, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForGotoSemanticElement", new List<ViewModel>(), false, null, true, false);
    }

    /// <summary>
    /// Accepts either a pane content or the content itself. It returns null when no target id is
    /// found, and otherwise returns what QueryContextBrowser yields, run asynchronously when
    /// executeAsync is set.
    /// </summary>
    public ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
    {
      if (contextViewModel is WorkspacePaneContentViewModel workspaceContent)
        contextViewModel = workspaceContent.Content;

      EntityId entityId = GetGotoEntityId(contextViewModel);
      if (entityId == null)
        return null;

      return GotoDefinitionService.QueryContextBrowser(contextViewModel, entityId, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForGotoSemanticElement", new List<ViewModel>(), executeAsync, null);
    }

    public override bool CanExecute(WorkspacePaneContentViewModel contextViewModel)
    {
      // The type check runs on the pane's content before the base access check, so excluded
      // entity types disable the command regardless of rights.
      if (!CanShowGotoDefinition(contextViewModel?.Content))
        return false;

      return base.CanExecute(contextViewModel);
    }

    public static bool CanShowGotoDefinition(ViewModel contextViewModel)
    {
      if (contextViewModel == null)
        return false; 
      
      // Any view model with a query id qualifies, whatever its entity type.
      if (contextViewModel.QueryId != null)
        return true;

      // With only an entity id, project, organization, user, glossary, newsfeed and process state
      // machine diagram entities are excluded; e.g. a Project content returns false.
      if (contextViewModel.EntityId != null) 
      {
        string entityTypeId = contextViewModel.EntityId.EntityTypeId;
        return entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" &&
               entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization" &&
               entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.User" &&
               entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary" &&
               entityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Newsfeed" &&
               entityTypeId != "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram";
      }

      return false;
    }

    public static EntityId GetGotoEntityId(ViewModel contextViewModel)
    {
      if (contextViewModel == null)
        return null;

      // The grid check comes first, so a grid's context query id takes precedence over its own
      // QueryId and EntityId.
      if (contextViewModel is IDynamicHierarchicalQueryGrid dynamicQueryGrid)
        return dynamicQueryGrid.ContextQueryId;

      // A query id counts only when its super type is IElement; other query ids fall through to
      // the entity id, which may be null.
      if (contextViewModel.QueryId?.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
        return contextViewModel.QueryId;

      return contextViewModel.EntityId;
    }
  }
}
