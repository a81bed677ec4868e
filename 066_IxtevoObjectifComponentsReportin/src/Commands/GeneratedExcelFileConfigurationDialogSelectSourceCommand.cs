/*
 * Lets the user choose the source query of a generated Excel file configuration through a browser
 * dialog. Execute picks a project or an organization variant from the context kind of the model's
 * entity id. Both variants preload the currently chosen hierarchical query or query instance and
 * request a dialog model from the browser service with the same filter set. They allow only system
 * query and system hierarchical query view models to be selected, show the dialog and, if it is
 * confirmed, write the selection back through SetSelectedElement.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
  using System.Collections.Generic;
  using System.Linq;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
  using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;


  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class GeneratedExcelFileConfigurationDialogSelectSourceCommand : ViewModelCommand<GeneratedExcelFileConfigurationDialogModel>
  {
    public override void Execute(GeneratedExcelFileConfigurationDialogModel contextViewModel, object contextView)
    {
      // Every context kind other than Project goes to the organization variant, not only
      // organizations.
      if (contextViewModel.EntityId.ContextKind == RiaFramework.RiaViewData.ContextKind.Project)
      {
        ShowProjectDialog(contextViewModel, contextView);
      }
      else
      {
        ShowOrganizationDialog(contextViewModel, contextView);
      }
    }

    private void ShowProjectDialog(GeneratedExcelFileConfigurationDialogModel contextViewModel, object contextView)
    {
      var infoModel = new QueryBrowserInfoModel();
      infoModel.InitNew(null);
      // The hierarchical query takes precedence: if HierarchicalQueryId is set, QueryInstanceId is
      // not used for preloading; if both are null, the preloaded id is null.
      infoModel.PreLoadedEntityId = contextViewModel.HierarchicalQueryId ?? contextViewModel.QueryInstanceId;
      infoModel.LoadPreloadedEntityChildren = true;

      // Any result that is not a SelectElementDialogModel, null included, ends the command without
      // showing a dialog or changing the configuration.
      if (ViewModelService.ExecuteOperation(
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService",
            "QueryBrowser",
            contextViewModel,
            new[]
            {
              infoModel,
            },
            this.GetFilters(),
            Enumerable.Empty<ViewModel>()) is not SelectElementDialogModel dialogModel)
      {
        return;
      }

      // Only these two view model types are registered as valid, and they match the two branches
      // of SetSelectedElement that store a query.
      dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemQueryViewModel");
      dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemHierarchicalQueryViewModel");

      // The preloaded id is read back from the returned dialog model rather than from infoModel,
      // and the tree is expanded only when it is set.
      if (dialogModel.PreloadedEntityId != null)
      {
        BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
      }

      // A false result from ShowDialog returns early, so the configuration keeps its previous
      // source.
      if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
      {
        return;
      }

      // The selection is applied only after a confirmed dialog.
      SetSelectedElement(contextViewModel, dialogModel.SelectedElement);
    }

    private void ShowOrganizationDialog(GeneratedExcelFileConfigurationDialogModel contextViewModel, object contextView)
    {
      var infoModel = new QueryBrowserInfoModel();
      infoModel.InitNew(null);
      infoModel.PreLoadedEntityId = contextViewModel.HierarchicalQueryId ?? contextViewModel.QueryInstanceId;
      infoModel.LoadPreloadedEntityChildren = true;

      // This variant uses a different browser operation and expects a
      // SelectElementOrActivityFromProjectsDialogModel, which registers valid types through
      // AddValidViewModelTypeFullName instead.
      if (ViewModelService.ExecuteOperation(
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService",
            "QueryBrowserForSelectElementOrActivityFromProjects",
            contextViewModel,
            new[]
            {
              infoModel,
            },
            this.GetFilters(),
            Enumerable.Empty<ViewModel>()) is not SelectElementOrActivityFromProjectsDialogModel dialogModel)
      {
        return;
      }

      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemQueryViewModel");
      dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemHierarchicalQueryViewModel");

      // As in the project variant, a preloaded element has its branch expanded.
      if (dialogModel.PreloadedEntityId != null)
      {
        BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
      }
      else
      {
        // Without a preloaded element, the organization view node is expanded instead; the project
        // variant has no such fallback.
        dialogModel.SelectElementOrActivityFromProjectsOrgView.IsExpanded = true;
      }

      if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
      {
        return;
      }

      SetSelectedElement(contextViewModel, dialogModel.SelectedElement);
    }

    /// <summary>
    /// Builds the five filters handed to both browser operations. Three filters carry negated
    /// predicates for template organizations, template projects and archived projects. A package
    /// filter's condition requires the QueryInstance or the HierarchicalQuery stereotype somewhere
    /// in the hierarchy. An element filter's condition lists package, query instance, hierarchical
    /// query, project and organization types.
    /// </summary>
    private IEnumerable<Filter> GetFilters()
    {
      var templateOrgFilter = new Filter("TemplateOrganizationFilter");
      templateOrgFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
      templateOrgFilter.CollectionName = "ChildOrganizations";
      // Negate = true inverts the IsTemplateOrganization predicate, so the condition holds for
      // organizations that are not templates.
      templateOrgFilter.Condition = new PredicateCondition()
      {
        PredicateType = "IsTemplateOrganization",
        Negate = true,
      };

      var templateProjFilter = new Filter("TemplateProjectFilter");
      templateProjFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
      templateProjFilter.CollectionName = "Projects";
      templateProjFilter.Condition = new PredicateCondition()
      {
        PredicateType = "IsTemplateProject",
        Negate = true,
      };

      // Built like the template project filter, on the same Projects collection, but with the
      // ProjectIsArchived predicate negated.
      var archivedProjFilter = new Filter("ArchivedProjectFilter");
      archivedProjFilter.CollectionName = "Projects";
      archivedProjFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
      archivedProjFilter.Condition = new PredicateCondition()
      {
        PredicateType = "ProjectIsArchived",
        Negate = true,
      };

      // The package and element filters are created without a name, unlike the first three.
      var packageFilter = new Filter();
      packageFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
      packageFilter.CollectionName = "Packages";
      var packageCondition = new CombinedCondition();
      packageCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "AnyElementInHierarchyHasStereotype",
        Param = "QueryInstance",
      });
      // OR joins this sub-condition to the previous one, so either stereotype satisfies the
      // combined condition.
      packageCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "AnyElementInHierarchyHasStereotype",
        Param = "HierarchicalQuery",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });
      packageFilter.Condition = packageCondition;

      var elementFilter = new Filter();
      elementFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
      elementFilter.CollectionName = "*";
      // Each IsOfType sub-condition after the first is OR-combined with the one before it, so
      // matching any one of the five listed types satisfies the condition.
      var elementCondition = new CombinedCondition();
      elementCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
      });
      elementCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });
      elementCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });
      elementCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });
      elementCondition.AddSubCondition(new PredicateCondition
      {
        PredicateType = "IsOfType",
        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
        CombinationOperatorToPreviousCondition = Operator.OR,
      });
      elementFilter.Condition = elementCondition;

      // The filters are returned as a fresh array on each call, so the two dialog variants never
      // share filter instances.
      return new[]
      {
        templateOrgFilter,
        templateProjFilter,
        archivedProjFilter,
        packageFilter,
        elementFilter,
      };
    }

    /// <summary>
    /// Stores the picked element on the configuration. A system query fills the query instance id
    /// and name and clears the hierarchical pair, and a system hierarchical query does the reverse.
    /// Any other element clears both pairs, so at most one pair is set afterwards.
    /// </summary>
    private void SetSelectedElement(GeneratedExcelFileConfigurationDialogModel contextViewModel, ViewModel selectedElement)
    {
      if (selectedElement is SystemQueryViewModel query)
      {
        contextViewModel.HierarchicalQueryId = null;
        contextViewModel.HierarchicalQueryName = null;
        contextViewModel.QueryInstanceId = query.EntityId;
        contextViewModel.QueryInstanceName = query.Name;
      }
      else
      {
        if (selectedElement is SystemHierarchicalQueryViewModel hierarchicalQuery)
        {
          contextViewModel.QueryInstanceId = null;
          contextViewModel.QueryInstanceName = null;
          contextViewModel.HierarchicalQueryId = hierarchicalQuery.EntityId;
          contextViewModel.HierarchicalQueryName = hierarchicalQuery.Name;
        }
        else
        {
          contextViewModel.QueryInstanceId = null;
          contextViewModel.QueryInstanceName = null;
          contextViewModel.HierarchicalQueryId = null;
          contextViewModel.HierarchicalQueryName = null;
        }
      }

      // This runs for every branch, including the one that cleared both pairs.
      contextViewModel.ElementContextName = selectedElement.TryGetElementContextName();

      // Called last so the display text is built from the ids, names and context name just set.
      contextViewModel.UpdateContextElementDisplayText();
    }
  }
}
