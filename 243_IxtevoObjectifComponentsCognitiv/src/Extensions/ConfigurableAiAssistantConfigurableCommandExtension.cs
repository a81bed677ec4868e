/*
 * Offers AI assistant commands as dynamic entity commands. An entity is taken from the given id,
 * or from the context view model when the id is null. It must be an element that is not a state
 * and must lie in the current session context. All accepted entities are sent in one service call
 * that returns the assistants available for each one. The result gives one proceed-to-next-view
 * command per element and assistant pair. Running a command calls the service's QueryAssistant
 * operation and opens any returned view model in the document content host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Extensions;

public class ConfigurableAiAssistantConfigurableCommandExtension : IGenericDynamicAiAssistantConfigurableCommand
{
    /// <summary>
    /// Both service calls in this class go to this service id: the availability query by stereotype
    /// and the QueryAssistant operation.
    /// </summary>
    private const string ServiceId = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService";
    private const string OperationId = "QueryAssistant";

    public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.Dynamic;
    public int  CommandPosition => 1;
    public string ContextMenuGroupKey => "";
    public virtual AccessKind ContextRequiredAccessKind => AccessKind.Write;
    public bool CreateSubMenu => false;
    public string EntityType => "*";
    public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Entity;
    public string GroupName => "";
    public bool LoadSubItemsLazy => false;
    /// <summary>
    /// The name comes from the runtime type, so a subclass gets its own name without overriding
    /// this.
    /// </summary>
    public string Name => GetType().FullName;
    public string NoLazySubItemsMessage => "";
    public virtual bool RequiresEqualityAccessKindCheck => false;
    public virtual bool ShowInContextMenu => false;
    public virtual bool ShowInExtendedContextMenuOnly => false;
    public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_ConfigurableAiAssistant");
    public bool SupportSharedContextMenuGroup => false;
    public long Weight => 1;

    public string DevianceSubMenuName { get; }

    public string GetSubMenuIconName()
    {
        return string.Empty;
    }

    public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        return string.Empty;
    }

    public virtual IList<string> GetBlacklistedEntityTypes()
    {
        return Array.Empty<string>();
    }

    public virtual IList<string> GetContextViewModelTypes()
    {
        return Array.Empty<string>();
    }

    public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        // The null check has to come first because ShowDynamicCommands reads
        // contextViewModel.EntityId whenever devianceEntityId is null.
        return contextViewModel != null && ShowDynamicCommands(contextViewModel, devianceEntityId);
    }

    public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        // An explicit id wins over the context view model's entity.
        var entityId = devianceEntityId ?? contextViewModel.EntityId;
        if (entityId == null)
        {
            return false;
        }

        // Only entities whose super type is the element interface pass, and state entities are
        // then rejected by exact type id.
        if(entityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement") { return false;}

        if(entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState") {return false;}

        // EntityType is "*" in this class, so this test rejects nothing here.
        if (EntityType != "*" && entityId.EntityTypeId != EntityType)
        {
            return false;
        }

        if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(entityId) is false)
        {
            return false;
        }

        return true;
    }

    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
    {
        if (IsValidContext(contextViewModel, devianceEntityId))
        {
            // A single id, possibly null, is wrapped in a list. A null id is resolved to the
            // context view model's own entity, as IsValidContext does.
            return InternallyGetDynamicCommands(contextViewModel, [devianceEntityId ?? contextViewModel.EntityId]);
        }

        return Enumerable.Empty<DynamicViewModelCommand>();
    }

    public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
    {
        // Each id is checked on its own and failing ids are dropped. For example, ids for an
        // element, a state and an element outside the session context leave only the first.
        var entityIds = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();
        if (entityIds.Count > 0)
        {
            return InternallyGetDynamicCommands(contextViewModel, entityIds);
        }

        return new List<DynamicViewModelCommand>();
    }

    private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
    {

        // Each id is wrapped in a SimpleElementViewModel so that all of them go to the service in
        // one request.
        var elementWithConfigurableAiAssistantsViewModels = new List<SimpleElementViewModel>();
        foreach (var entityId in devianceEntityIds)
        {
            var simpleElementModel = new SimpleElementViewModel();
            simpleElementModel.Init(entityId, null);
            elementWithConfigurableAiAssistantsViewModels.Add(simpleElementModel);
        }

        // If the result is not an ElementsWithConfigurableAiAssistantsViewModel, the `as` cast
        // yields null, which is handled below as "no commands".
        var elementsWithConfigurableAiAssistant = ViewModelService.ExecuteOperation(ServiceId, "QueryAvailableAssistantsByStereotype", contextViewModel, elementWithConfigurableAiAssistantsViewModels, Enumerable.Empty<ViewModel>(), false) as ElementsWithConfigurableAiAssistantsViewModel;
        if (elementsWithConfigurableAiAssistant == null)
        {
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        // Elements with no available assistant are removed, and if none are left no commands are
        // built.
        var elementsWithConfigurableAiAssistants = elementsWithConfigurableAiAssistant.ElementWithConfigurableAiAssistantsView.Where(aa => aa.ElementConfigurableAiAssistantsView.Count > 0).ToList();
        if (elementsWithConfigurableAiAssistants.Count == 0)
        {
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        return BuildDynamicCommands(contextViewModel, elementsWithConfigurableAiAssistants);
    }

    /// <summary>
    /// Commands follow element order and then the assistant order within each element. For example,
    /// two elements with 3 and 1 assistants give 4 commands, the first three for the first element.
    /// </summary>
    protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, IList<ElementWithConfigurableAiAssistantsViewModel> elementsWithDocumentTemplates)
    {
        IList<DynamicViewModelCommand> dynamicViewModelCommands = new List<DynamicViewModelCommand>();

        foreach (var elementWithConfigurableAiAssistant in elementsWithDocumentTemplates)
        {
            var elementWithConfigurableAiAssistantId = elementWithConfigurableAiAssistant.EntityId;
            foreach (var configurableAiAssistantViewModel in elementWithConfigurableAiAssistant.ElementConfigurableAiAssistantsView)
            {
                var configurableAiAssistant = configurableAiAssistantViewModel.EntityId;
                var configurableAiAssistantName = configurableAiAssistantViewModel.Name;

                var dynamicViewModelCommand = InitDynamicCommand(contextViewModel, elementWithConfigurableAiAssistantId, configurableAiAssistant, configurableAiAssistantName);

                dynamicViewModelCommands.Add(dynamicViewModelCommand);
            }
        }

        return dynamicViewModelCommands;
    }

    private DynamicViewModelCommand InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId configurableAiAssistantId, string configurableAiAssistantName)
    {
        // The delegate ignores the view model it is handed and always queries with the captured
        // element and assistant ids.
        var queryViewModelToProceed = new System.Func<ViewModel, ViewModel>(viewModel => QueryViewModelToProceed(devianceEntityId, configurableAiAssistantId));
        var showViewAction = new System.Action<ViewModel>(viewModelToShow => ShowView(viewModelToShow));
        // The command id is the assistant's Id, so the same assistant offered for two elements
        // yields two commands with equal ids but different element ids.
        return new DynamicProceedToNextViewCmd(configurableAiAssistantId.Id, configurableAiAssistantName, "", queryViewModelToProceed, showViewAction, devianceEntityId);
    }

    /// <summary>
    /// Builds one command directly, without the availability query or the context checks, and the
    /// name may be left null.
    /// </summary>
    public DynamicViewModelCommand GetConfigurableAiAssistantCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId configurableAiAssistantId, string configurableAiAssistantName = null)
    {
        return InitDynamicCommand(contextViewModel, devianceEntityId, configurableAiAssistantId, configurableAiAssistantName);
    }

    /// <summary>
    /// The element is the context view model and the assistant is the only input view model, with
    /// an empty second list.
    /// </summary>
    private ViewModel QueryViewModelToProceed(EntityId devianceEntityId, EntityId configurableAiAssistantId)
    {
        var configurableAiAssistantViewModel = new EntityContextViewModel();
        configurableAiAssistantViewModel.Init(configurableAiAssistantId, null);

        var devianceEntityIdViewModel = new EntityContextViewModel();
        devianceEntityIdViewModel.Init(devianceEntityId, null);

        return ViewModelService.ExecuteOperation(ServiceId, OperationId, devianceEntityIdViewModel, new List<ViewModel> { configurableAiAssistantViewModel }, new List<ViewModel>{},false);
    }
    private void ShowView(ViewModel viewModelToShow)
    {
        // When the service returns no view model, nothing is opened.
        if (viewModelToShow == null)
        {
            return;
        }
        WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
    }
}
