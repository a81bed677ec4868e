/*
 * Supplies client-side "create chat" context menu commands for element entities, shown in a lazily
 * loaded submenu. ShowDynamicCommands filters candidate entity ids, and for one id
 * GetDynamicCommands resolves an entity context view, finds its current-state entity id, and lets
 * BuildDynamicCommands yield up to two commands: chat with the creator and chat with the user. For
 * several ids the collaboration service operation is asked first for one combined entity. If it
 * returns a view model, commands are built for that entity alone. Otherwise per-id commands are
 * collected and narrowed to the context entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
  /// <summary>
  /// Provides a dynamic command extension for use in chat with elements. This is required because we need to add specific service ids
  /// </summary>
  public class CreateChatGenericDynamicCommandExtension : IGenericDynamicViewModelCommandExtension, IDynamicViewModelCommandExtensionBase
  {
    /// <summary>
    /// ServiceId and OperationId name the operation the multi-id overload calls to resolve several
    /// ids into one entity.
    /// </summary>
    private static readonly string ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CollaborationService";
    private static readonly string OperationId = "GetContextElementEntityId";
    /// <summary>
    /// Full entity type ids for which ShowDynamicCommands returns false; matching is an exact
    /// string comparison against EntityTypeId.
    /// </summary>
    private static readonly IList<string> BlacklistedEntityTypes = new List<string>
                                                                    {
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.Form", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstanceReference", 
                                                                    "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType", 
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram",
                                                                    "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis",
                                                                    "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance",
                                                                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard",
                                                                    };

    /// <summary>
    /// Name is the runtime type's full name, so a subclass reports its own name.
    /// </summary>
    public string Name => GetType().FullName;

    public CommandExtensionKind CommandExtensionKind { get { return CommandExtensionKind.ViewModelCommand; } }
    public bool LoadSubItemsLazy => true;
    public bool CreateSubMenu => true;
    public string SubMenuName => LocalizationService.Localize("DynamicViewModelCommand_SubMenu_CreateChat");

    public int CommandPosition => 4;
    /// <summary>
    /// Unlike SubMenuName, this returns the resource key itself rather than a localized text.
    /// </summary>
    public string NoLazySubItemsMessage => "DynamicViewModelCommand_SubMenu_ChatNotObservable";
    public string GroupName => "NavigationCommands";
    public long Weight => 4;

    public string EntityType => "*";
    public string DevianceSubMenuName => LocalizationService.Localize("ContextMenuGroup_DynamicGenericChatGroup");
    public bool SupportSharedContextMenuGroup => true;
    public string ContextMenuGroupKey => "DynamicGenericChatGroup_CreateChat";

    public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Client;
    public virtual bool ShowInContextMenu => true;
    public virtual bool ShowInExtendedContextMenuOnly => false;
    public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read;
    public virtual bool RequiresEqualityAccessKindCheck => false;


    /// <summary>
    /// The shared static list is returned directly, so any change a caller makes to it alters the
    /// filter for every instance.
    /// </summary>
    public IList<string> GetBlacklistedEntityTypes()
    {
      return BlacklistedEntityTypes;
    }
    public IList<string> GetContextViewModelTypes()
    {
      // No context view model types are declared; the result is an empty array.
      return Array.Empty<string>();
    }

    /// <summary>
    /// Single-id path: the entity context view is created from devianceEntityId, and
    /// contextViewModel contributes only its parent's EntityId. Exceptions thrown during setup are
    /// logged and turned into an empty result.
    /// </summary>
    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
      if (contextViewModel == null)
      {
        return Enumerable.Empty<DynamicViewModelCommand>();
      }

      try
      {
        EntityContextViewModel entityContextViewModel = EntityContextViewService.CreateEntityContextView(devianceEntityId);
        // A null id here, for example from a CurrentStateContextEntityId property that holds null,
        // produces no commands.
        EntityId contextEntityId = GetContextEntityId(entityContextViewModel);
        if (contextEntityId == null)
        {
          return Enumerable.Empty<DynamicViewModelCommand>();
        }

        // A missing parent leaves ParentViewEntityId null. Init sets this view model's EntityId to
        // the context entity id, which BuildDynamicCommands uses for the service calls and as the
        // creator command's target.
        QueryCurrentElementStateViewModel devianceEntityIdViewModel = new QueryCurrentElementStateViewModel() { ParentViewEntityId = contextViewModel.ParentViewModel?.EntityId };
        devianceEntityIdViewModel.Init(contextEntityId);

        // The entity context view, not the caller's view model, becomes the context that
        // HasCreator, HasUser and IsReview inspect.
        return BuildDynamicCommands(entityContextViewModel, devianceEntityId, devianceEntityIdViewModel);
      }
      catch (Exception e)
      {
        ErrorProvider.Instance.LogError(e.Message, e);
        return Enumerable.Empty<DynamicViewModelCommand>();
      }
    }

    /// <summary>
    /// Multi-id path. Unlike the single-id overload, contextViewModel is dereferenced without a
    /// null check, so it must not be null here.
    /// </summary>
    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel,
                                                           IEnumerable<EntityId> devianceEntityIds)
    {
      List<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();

      // The id view models are produced lazily and are enumerated only when the service operation
      // reads them.
      IEnumerable<ResultViewModel> devIdsViewModels = GetDevianceIdInputViewModels(devianceEntityIds, contextViewModel.ParentViewModel?.EntityId);

      // A non-null result means the service resolved the ids to one entity. Its EntityId then
      // drives the single-id overload below.
      ViewModel vm = ViewModelService.ExecuteOperation(ServiceId, OperationId, contextViewModel, devIdsViewModels, new List<ViewModel>());
      if (vm == null)
      {
        // The filter is deferred, so ShowDynamicCommands runs again each time the sequence is
        // counted or enumerated.
        devianceEntityIds = devianceEntityIds.Where(id => ShowDynamicCommands(contextViewModel, id));
        // With more than one eligible id, the commands of every id are gathered before narrowing.
        if (devianceEntityIds.Count() > 1)
        {
          // If multiple, we need to present a Submenu with entries per item per dynamic command
          foreach (EntityId id in devianceEntityIds)
          {
            if (ShowDynamicCommands(contextViewModel, id))
            {
              commands.AddRange(GetDynamicCommands(contextViewModel, id));
            }
          }

          // With two or more commands, only those whose DevianceEntityId matches the context
          // entity by StereoTypeId and Id survive. For example, three ids producing three commands
          // keep only those aimed at the context entity itself. If the context has no EntityId or
          // StereoTypeId, or no command matches, the list ends up empty. A single command is kept
          // unchanged.
          if (commands.Count > 1)
          {
            // We add a distinction option first to create a chat with the entitiy.
            // If the contextEntity is one of the devianceEntities we will get that operation here first. This will create a chat with the entity itself.
            commands = commands.Where(cmd => contextViewModel.EntityId != null && contextViewModel.EntityId.StereoTypeId != null && contextViewModel.EntityId.StereoTypeId.Equals(cmd.DevianceEntityId.StereoTypeId) && contextViewModel.EntityId.Id.Equals(cmd.DevianceEntityId.Id)).ToList();
          }
        }
        else
        {
          // With no eligible id FirstOrDefault yields null, and ShowDynamicCommands rejects null,
          // so an empty list is returned.
          EntityId devianceEntityId = devianceEntityIds.FirstOrDefault();
          if (ShowDynamicCommands(contextViewModel, devianceEntityId))
          {
            commands.AddRange(GetDynamicCommands(contextViewModel, devianceEntityId));
          }
        }

        return commands;
      }

      // Else we remove all that were successfully added w/ the service call and just show one combined entry
      commands.AddRange(GetDynamicCommands(contextViewModel, vm.EntityId).ToList());
      return commands;
    }

    /// <summary>
    /// For the service we need to pass the element ids as result view models.
    /// </summary>
    /// <param name="devianceEntityIds"></param>
    /// <returns></returns>
    private IEnumerable<ResultViewModel> GetDevianceIdInputViewModels(IEnumerable<EntityId> devianceEntityIds, EntityId parentEntityId)
    {
      // Each id becomes a ResultViewModel carrying the raw id as StringResult and initialised with
      // the EntityId. The sequence is a lazy iterator, so nothing is built until the service
      // enumerates it.
      if (parentEntityId == null) // In cases where we work with the menu entity itself.
      {
        foreach (EntityId id in devianceEntityIds)
        {
          var result = new ResultViewModel
          {
            StringResult = id.Id
          };

          result.Init(id);

          yield return result;
        }
      }
      else // In cases where we have a relationship menu with direct buttons for the create chat command only one button will be created for the prce.
      {
        // Ids equal to the parent entity, ignoring version, are dropped, so the parent itself is
        // never sent as a chat candidate.
        devianceEntityIds = devianceEntityIds.Where(e => !parentEntityId.EqualsIgnoreVersion(e));

        foreach (EntityId id in devianceEntityIds)
        {
          var result = new ResultViewModel
          {
            StringResult = id.Id
          };

          result.Init(id);

          yield return result;
        }
      }
    }

    /// <summary>
    /// An empty icon name is returned for the submenu.
    /// </summary>
    public string GetSubMenuIconName() => "";

    /// <summary>
    /// The same localized submenu caption is used whatever context or entity is passed.
    /// </summary>
    public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId) => SubMenuName;

    /// <summary>
    /// Checks run in order and the first failing one returns false; true means every filter passed.
    /// </summary>
    public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
      if (contextViewModel == null || devianceEntityId == null)
      {
        return false;
      }

      if (GetBlacklistedEntityTypes().Contains(devianceEntityId.EntityTypeId))
      {
        return false;
      }

      // Entities outside the current session context never get chat commands.
      if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
      {
        return false;
      }

      // A context that has an EntityId must have one of three element-related super types. A
      // context without an EntityId passes this check.
      if (contextViewModel.EntityId != null && contextViewModel.EntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
                                            && contextViewModel.EntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroupItem"
                                            && contextViewModel.EntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementAccess")
      {
        return false;
      }

      // Only ids whose super type is IElement qualify.
      if (devianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement") return false;
      // The substring test rejects any type id containing "Node" or "node" anywhere in it; other
      // casings such as "NODE" are not caught.
      if (devianceEntityId.EntityTypeId.Contains("Node") || devianceEntityId.EntityTypeId.Contains("node")) return false;

      return true;
    }


    /// <summary>
    /// Builds Generic Dynamic Commands if possible.
    /// </summary>
    /// <param name="contextViewModel"></param>
    /// <returns></returns>
    private IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, ViewModel parentEntityIdViewModel)
    {
      // Shared by every command: the view model returned by the service is shown in the chat user
      // dialog alongside the context view model.
      var showView = new Action<ViewModel>(viewModelToShow => CollaborationService.ShowChatUserDialog(viewModelToShow, contextViewModel));


      // Any context whose super type is IElement gets the creator command "100", aimed at the
      // resolved context entity id.
      if (HasCreator(contextViewModel))
      {
        // The lambda ignores its argument and works only on the captured context and the resolved
        // entity id.
        Func<ViewModel, ViewModel> service = viewModel => CollaborationService.CreatChatWithCreator(contextViewModel, parentEntityIdViewModel.EntityId);
        yield return new DynamicProceedToNextViewCmd("100", LocalizationService.Localize("CreateChatDynamicCommandExtension_ChatWithCreator").ToString(), "", service, showView, parentEntityIdViewModel.EntityId, extension: this);
      }


      // Activity, Review and Requirement contexts also get a user chat command aimed at
      // devianceEntityId. An element of these types can therefore yield both the creator and the
      // user command.
      if (HasUser(contextViewModel))
      {
        Func<ViewModel, ViewModel> service = viewModel => CollaborationService.CreatChatWithUser(contextViewModel, parentEntityIdViewModel.EntityId);

        // Reviews use id "200" with review-specific wording; the other two types use "300".
        if (IsReview(contextViewModel))
        {
          yield return new DynamicProceedToNextViewCmd("200", LocalizationService.Localize("CreateChatDynamicCommandExtension_ChatWithUser_For_Review").ToString(), "", service, showView, devianceEntityId, extension: this);
        }
        else
        {
          yield return new DynamicProceedToNextViewCmd("300", LocalizationService.Localize("CreateChatDynamicCommandExtension_ChatWithUser").ToString(), "", service, showView, devianceEntityId, extension: this);
        }
      }
    }

    private bool HasCreator(ViewModel contextViewModel)
    {
      // The context must have a non-null EntityId; only the super type is compared.
      return contextViewModel.EntityId.EntitySuperTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
    }

    private bool HasUser(ViewModel contextViewModel)
    {
      // The match is an exact comparison against three full type ids.
      string entityType = contextViewModel.EntityId.EntityTypeId;

      return entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"
          || entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Review"
          || entityType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
    }

    private bool IsReview(ViewModel contextViewModel)
    {
      return contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Review";
    }
    /// <summary>
    /// This method is used to get the Entity Id from the context.
    /// </summary>
    /// <param name="contextViewModel"></param>
    /// <returns></returns>
    private static EntityId GetContextEntityId(ViewModel contextViewModel)
    {
      // A public property named CurrentStateContextEntityId on the runtime type takes precedence,
      // even when it holds null or a non-EntityId value. Without it, a graph node falls back to
      // its SemanticElementId, and any other view model uses its own EntityId.
      EntityId contextEntityId = contextViewModel.EntityId;

      var property = contextViewModel.GetType().GetProperty("CurrentStateContextEntityId");

      if (property != null)
      {
        contextEntityId = property.GetValue(contextViewModel) as EntityId;
      }
      else if (contextViewModel is GraphNodeViewModel graphNodeViewModel)
      {
        contextEntityId = graphNodeViewModel.SemanticElementId;
      }

      return contextEntityId;
    }
  }
}
