/*
 * Supplies dynamic context-menu commands that open hierarchical queries for entities whose type id
 * matches the subclass's EntityType. GetDynamicCommands filters the given entity ids through
 * IsValidContext. It then asks the grid service, in one call, which hierarchical queries each
 * remaining entity has, and turns every entity–query pair into a DynamicProceedToNextViewCmd. Each
 * command defers its work: running it calls GetDynamicHierarchicalQuery to fetch the grid view
 * model under a wait cursor, then ShowDynamicHierarchicalQuery to open it as a document or release
 * it from the view model factory. Command ids take the form "queryId|stereotype", built when
 * commands are created and split again by GetDynamicHierarchicalQueryIdFromCommandId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions;

/// <summary>
/// Subclasses only name the entity type to match; validation, the service calls and command
/// building all live here. Virtual members let a subclass change access rules, menu placement or
/// how commands are built.
/// </summary>
public abstract class OpenDynamicHierarchicalQueryDynamicCommandExtensionBase
    : IGenericDynamicOpenHierarchicalQueryConfigurableCommand, IGenericDynamicViewModelCommandExtension
{
    /// <summary>
    /// Service id passed to ViewModelService.ExecuteOperation for both the query lookup and the
    /// grid fetch.
    /// </summary>
    private const string DynamicHierarchicalQueryGridServiceId    = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.DynamicHierarchicalQueryGridService";
    /// <summary>
    /// Operation names on that service: the first lists the available queries per entity, the next
    /// builds the grid view model for one query.
    /// </summary>
    private const string GetHierarchicalQueriesOperationId        = "GetAvailableDynamicHierarchicalQueries";
    private const string GetDynamicHierarchicalQueryViewOperationId = "GetDynamicHierarchicalQueryView";
    /// <summary>
    /// Returned by GetCommandLocalizationString when localization yields a null, empty or
    /// whitespace string.
    /// </summary>
    private const string LocalizedStringFallback                  = "Hierarchical Query Command";

    public    long                                          Weight                     => 48;
    public    string                                        GroupName                  => string.Empty;
    public    bool                                          CreateSubMenu              => false;
    public    virtual bool                                  ShowInContextMenu          => false;
    public    string                                        ContextMenuGroupKey        => string.Empty;
    public    int                                           CommandPosition            => 1;
    public    string                                        NoLazySubItemsMessage      => string.Empty;
    public    bool                                          LoadSubItemsLazy           => false;
    public    virtual bool                                  ShowInExtendedContextMenuOnly => false;
    /// <summary>
    /// Passed with RequiresEqualityAccessKindCheck to EntityId.HasAccessKind in
    /// ShowDynamicCommands; both are virtual, so a subclass can demand other access.
    /// </summary>
    public    virtual AccessKind                            ContextRequiredAccessKind  => AccessKind.Read;
    public    virtual bool                                  RequiresEqualityAccessKindCheck => false;
    public    bool                                          SupportSharedContextMenuGroup   => false;
    public    CommandExtensionKind                          CommandExtensionKind       => CommandExtensionKind.CommandInterface;
    /// <summary>
    /// Uses the runtime type, so each subclass reports its own full name.
    /// </summary>
    public    string                                        Name                       => GetType().FullName;
    public    string                                        SubMenuName                => LocalizationService.Localize("DynamicMenuHeader_OpenDynamicHierarchicalQuery_SubmenuName");
    public    DynamicViewModelCommandExecutionContext       ExecutionContext           => DynamicViewModelCommandExecutionContext.None;

    /// <summary>
    /// Compared verbatim with the deviance entity's EntityTypeId in ShowDynamicCommands; only
    /// matching entities get commands.
    /// </summary>
    public abstract string EntityType { get; }
    public abstract string DevianceSubMenuName { get; }

    /// <summary>
    /// Same format InitDynamicCommand assigns to each command, e.g. id "Q7" with stereotype
    /// "Folder" gives "Q7|Folder".
    /// </summary>
    public string ConstructCommandId(EntityId dynamicHierarchicalQueryId, string stereoTypeNameOfDynamicHierarchicalQuery)
    {
        return dynamicHierarchicalQueryId.Id + "|" + stereoTypeNameOfDynamicHierarchicalQuery;
    }

    public string GetSubMenuIconName()
    {
        return string.Empty;
    }

    /// <summary>
    /// Returns empty regardless of arguments; the localized header is exposed through SubMenuName
    /// instead.
    /// </summary>
    public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        return string.Empty;
    }

    /// <summary>
    /// Empty by default; virtual so a subclass can supply entries.
    /// </summary>
    public virtual IList<string> GetBlacklistedEntityTypes()
    {
        return Array.Empty<string>();
    }

    public virtual IList<string> GetContextViewModelTypes()
    {
        return Array.Empty<string>();
    }

    /// <summary>
    /// Picks one of four keys by which of Name and StereoTypeHierarchy are non-blank, appending the
    /// present values after '|' separators; with both blank the plain NoName_NoStereotypeName key
    /// is used. E.g. Name "Parts" with a blank stereotype gives the NoStereotypeName key followed
    /// by "|Parts".
    /// </summary>
    public virtual string GetCommandLocalizationString(DynamicProceedToNextViewCmd commandToLocalize)
    {
        if (commandToLocalize == null)
        {
            return string.Empty;
        }

        var hasName     = !string.IsNullOrWhiteSpace(commandToLocalize.Name);
        var hasStereoType = !string.IsNullOrWhiteSpace(commandToLocalize.StereoTypeHierarchy);
        var localizationKey = "DynamicHierarchicalQuery_TopicCmd_LocalizationFallback_NoName_NoStereotypeName";

        if (hasName)
        {
            if (hasStereoType)
            {
                localizationKey = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_Localization|" + commandToLocalize.Name + "|" + commandToLocalize.StereoTypeHierarchy;
            }
            else if (!hasStereoType)
            {
                localizationKey = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_LocalizationFallback_NoStereotypeName|" + commandToLocalize.Name;
            }
        }
        else if (hasStereoType)
        {
            localizationKey = "_MESSAGE_|DynamicHierarchicalQuery_TopicCmd_LocalizationFallback_NoName|" + commandToLocalize.StereoTypeHierarchy;
        }

        // If the localizer returns null, empty or whitespace, the constant fallback is returned
        // instead.
        var localizedString = LocalizationService.Localize(localizationKey, false);

        if (!string.IsNullOrWhiteSpace(localizedString))
        {
            return localizedString;
        }

        return LocalizedStringFallback;
    }

    /// <summary>
    /// Invalid ids are dropped first, and the service is not called at all when none remain; a null
    /// sequence makes Where throw.
    /// </summary>
    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel                         contextViewModel,
                                                                   IEnumerable<EntityId>              devianceEntityIds)
    {
        var validDevianceEntityIds = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();

        if (validDevianceEntityIds.Count == 0)
        {
            IEnumerable<DynamicViewModelCommand> invalidContext = new List<DynamicViewModelCommand>();

            return invalidContext;
        }

        return InternallyGetDynamicCommands(contextViewModel, validDevianceEntityIds);
    }

    /// <summary>
    /// Single-id variant: checks the one id and wraps it in a list for the shared path.
    /// </summary>
    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        if (IsValidContext(contextViewModel, devianceEntityId))
        {
            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }

        return Enumerable.Empty<DynamicViewModelCommand>();
    }

    /// <summary>
    /// Fetches the grid synchronously through the service; any result that is not a
    /// DynamicHierarchicalQueryGridViewModel comes back as null. Called lazily from the delegate
    /// InitDynamicCommand attaches to each command.
    /// </summary>
    public virtual ViewModel GetDynamicHierarchicalQuery(ViewModel contextViewModel,
                                                         EntityId  devianceEntityId,
                                                         EntityId  hierarchicalQueryId,
                                                         string    hierarchicalQueryStereoTypeName)
    {
        try
        {
            // The cursor is reset in finally, so it is cleared even if building the request or the
            // service call throws.
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

            var request = new DynamicHierarchicalQueryRequestViewModel
                          {
                              ContextHierarchicalQueryId         = hierarchicalQueryId,
                              ContextHierarchicalQueryStereoTypeName = hierarchicalQueryStereoTypeName
                          };

            // The request is initialised with the deviance entity after its query id and
            // stereotype are set.
            request.Init(devianceEntityId);
            // The operation receives no extra parameter view models.
            var parameters = new List<ViewModel>();

            var viewModel = ViewModelService.ExecuteOperation(
                                                              DynamicHierarchicalQueryGridServiceId,
                                                              GetDynamicHierarchicalQueryViewOperationId,
                                                              contextViewModel, request, parameters, false
                                                             ) as DynamicHierarchicalQueryGridViewModel;

            return viewModel ?? null;
        }
        finally
        {
            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }

    /// <summary>
    /// Builds one command directly, without asking the service which queries exist. Returns null
    /// when the context is invalid, the query id is null or not a HierarchicalQuery entity, or the
    /// stereotype is blank.
    /// </summary>
    public DynamicProceedToNextViewCmd GetDynamicQueryCommand(ViewModel contextViewModel,
                                                              EntityId  devianceEntityId,
                                                              EntityId  hierarchicalQueryEntityId,
                                                              string    stereoTypeNameOfDynamicHierarchicalQuery,
                                                              string    hierarchicalQueryName = null)
    {
        if (!IsValidContext(contextViewModel, devianceEntityId))
        {
            return null;
        }

        // A null query id makes the left side null, which fails the comparison and returns null.
        if (hierarchicalQueryEntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery")
        {
            return null;
        }

        if (string.IsNullOrWhiteSpace(stereoTypeNameOfDynamicHierarchicalQuery))
        {
            return null;
        }

        // Null or whitespace names become the empty string, so the command never receives a null
        // name.
        hierarchicalQueryName = string.IsNullOrWhiteSpace(hierarchicalQueryName)
                                    ? string.Empty
                                    : hierarchicalQueryName;

        return InitDynamicCommand(
                                  contextViewModel,
                                  devianceEntityId,
                                  hierarchicalQueryEntityId,
                                  hierarchicalQueryName,
                                  stereoTypeNameOfDynamicHierarchicalQuery
                                 );
    }

    /// <summary>
    /// Returns the part before '|', e.g. "Q7|Folder" gives "Q7". Input without exactly one
    /// separator, such as "Q7" or "Q7|A|B", returns the empty string, as does null or empty input.
    /// </summary>
    public string GetDynamicHierarchicalQueryIdFromCommandId(string commandId)
    {
        if (string.IsNullOrEmpty(commandId))
        {
            return string.Empty;
        }

        var resultString = commandId.Split('|');

        if (resultString.Length != 2)
        {
            return string.Empty;
        }

        return resultString[0];
    }

    /// <summary>
    /// A null context fails here; the remaining checks live in ShowDynamicCommands.
    /// </summary>
    public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        if (contextViewModel == null)
        {
            return false;
        }

        return ShowDynamicCommands(contextViewModel, devianceEntityId);
    }

    /// <summary>
    /// Checks run in order: null id, membership in the current session, matching workspace context,
    /// then entity type and access kind; the first failure returns false.
    /// </summary>
    public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        if (devianceEntityId == null)
        {
            return false;
        }

        if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
        {
            return false;
        }

        // With no active context the left side is null, so only an entity whose ContextId is also
        // null gets past this check.
        if (WorkspaceService.GetActiveContext()?.EntityId?.ContextId != devianceEntityId.ContextId)
        {
            return false;
        }

        return devianceEntityId.EntityTypeId == EntityType
               && devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck);
    }

    /// <summary>
    /// Grid view models are opened as documents and kept; any other non-null view model is removed
    /// from the factory, and null is left alone.
    /// </summary>
    public virtual void ShowDynamicHierarchicalQuery(ViewModel viewModelToShow, ViewModel contextViewModel)
    {
        var viewModelToShowCleanup = true;

        try
        {
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

            if (viewModelToShow is IDynamicHierarchicalQueryGrid)
            {
                // If opening throws, the flag is still true, so finally removes the view model
                // from the factory.
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
                viewModelToShowCleanup = false;
                // Returning here skips cleanup because the flag is now false, leaving the opened
                // document's view model in the factory.
                return;
            }

            // Non-grid input: remove it from the factory unless it is null.
            viewModelToShowCleanup = viewModelToShow != null;
        }
        finally
        {
            if (viewModelToShowCleanup)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            }

            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }

    /// <summary>
    /// Produces one command per element-and-query pair in input order; e.g. two elements with three
    /// and one queries give four commands. Virtual so a subclass can filter or reorder.
    /// </summary>
    protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel                       contextViewModel,
                                                                                IList<ElementWithDynamicHierarchicalQueriesViewModel> elementsWithQueries)
    {
        IList<DynamicViewModelCommand> dynamicQueryCommands =
            new List<DynamicViewModelCommand>();

        foreach (var elementWithQueries in elementsWithQueries)
        {
            var deviantEntityId = elementWithQueries.EntityId;

            foreach (var availableDynamicHierarchicalQuery in elementWithQueries.AvailableDynamicHierarchicalQueries)
            {
                var hierarchicalQueryId       = availableDynamicHierarchicalQuery.ContextHierarchicalQueryId;
                var hierarchicalQueryName     = availableDynamicHierarchicalQuery.ContextHierarchicalQueryName;
                var stereoTypeNameOfDynamicHierarchicalQuery = availableDynamicHierarchicalQuery.ContextStereoTypeName;
                
                var dynamicQueryCommand = InitDynamicCommand(
                                                             contextViewModel,
                                                             deviantEntityId,
                                                             hierarchicalQueryId,
                                                             hierarchicalQueryName,
                                                             stereoTypeNameOfDynamicHierarchicalQuery);

                dynamicQueryCommands.Add(dynamicQueryCommand);
            }
        }

        return dynamicQueryCommands;
    }
    
    /// <summary>
    /// Both delegates capture the arguments, so the service call and the showing happen only when
    /// the command runs; the first delegate ignores its own parameter.
    /// </summary>
    private DynamicProceedToNextViewCmd InitDynamicCommand(ViewModel contextViewModel,
                                                           EntityId devianceEntityId,
                                                           EntityId hierarchicalQueryId,
                                                           string hierarchicalQueryName,
                                                           string hierarchicalQueryStereoTypeName)
    {
        // Same format ConstructCommandId builds, so GetDynamicHierarchicalQueryIdFromCommandId can
        // recover the query id.
        string commandId = hierarchicalQueryId.Id + "|" + hierarchicalQueryStereoTypeName;
        // Commands are created with an empty sub-path.
        var    subPath   = string.Empty;

        return new DynamicProceedToNextViewCmd(
                                               commandId,
                                               hierarchicalQueryName,
                                               subPath,
                                               viewModel => GetDynamicHierarchicalQuery(contextViewModel, devianceEntityId, hierarchicalQueryId, hierarchicalQueryStereoTypeName),
                                               viewModelToShow => ShowDynamicHierarchicalQuery(viewModelToShow, contextViewModel),
                                               devianceEntityId, hierarchicalQueryStereoTypeName, this);
    }

    /// <summary>
    /// Sends all ids to the service in one call rather than one call per entity.
    /// </summary>
    private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, 
                                                                              IList<EntityId> devianceEntityIds)
    {
        var currentElements = new List<QueryCurrentElementStateViewModel>();

        foreach (var entityId in devianceEntityIds)
        {
            var currentElement = new QueryCurrentElementStateViewModel();
            currentElement.Init(entityId);
            currentElements.Add(currentElement);
        }

        // A null result or a result of any other type yields no commands.
        if (ViewModelService.ExecuteOperation(DynamicHierarchicalQueryGridServiceId,
                                              GetHierarchicalQueriesOperationId,
                                              contextViewModel, currentElements,
                                              Enumerable.Empty<ViewModel>(), false) is not
            ElementsWithDynamicHierarchicalQueriesViewModel elementsWithVMs)
        {
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        // Entities with no available queries are dropped; if none remain, no commands are built.
        var elementsWithQueries =
            elementsWithVMs.ElementsWithQueries.Where(aa => aa.AvailableDynamicHierarchicalQueries.Count > 0).ToList();

        if (elementsWithQueries.Count == 0)
        {
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        return BuildDynamicCommands(contextViewModel, elementsWithQueries);
    }
}
