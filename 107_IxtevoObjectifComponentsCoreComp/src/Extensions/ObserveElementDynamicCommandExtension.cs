/*
 * Builds the context-menu entries for observing an element. Commands are offered only when
 * ShowDynamicCommands accepts the context, meaning it is not a revision, access allows it and the
 * element is in the current session. The entries appear in a lazily loaded submenu, one for the
 * element itself and one for each of its states. GetDynamicCommands resolves the element id, asks
 * the element notification service for the element's current observation status, and turns that
 * status into add-or-remove commands. Failures while fetching the status are logged and produce no
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    public class ObserveElementDynamicCommandExtension : IDynamicViewModelCommandExtension
    {
        /// <summary>
        /// Service id and operation name passed together to ViewModelService.ExecuteOperation to
        /// fetch the CurrentElementNotificationViewModel.
        /// </summary>
        private const string ELEMENT_NOTIFICATION_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementNotificationService";

        private const string GET_ELEMENT_NOTIFICATION_VIEW_OPERATION = "GetElementNotificationView";

        public string Name => GetType().FullName;

        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.ObserveElement;

        public bool LoadSubItemsLazy => true;

        public bool CreateSubMenu => true;

        /// <summary>
        /// Localized on every read, unlike NoLazySubItemsMessage, which is returned as an
        /// unlocalized key.
        /// </summary>
        public string SubMenuName => LocalizationService.Localize("DynamicViewModelCommand_SubMenu_ObserveElement");

        public int CommandPosition => 2;

        public string NoLazySubItemsMessage => "DynamicViewModelCommand_SubMenu_ElementNotObservable";

        public string GroupName => "NavigationCommands";

        public long Weight => 0L;

        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Client;

        public virtual bool ShowInContextMenu => true;

        public virtual bool ShowInExtendedContextMenuOnly => false;

        /// <summary>
        /// Virtual so a subclass can change the access rule. ShowDynamicCommands passes this value
        /// and RequiresEqualityAccessKindCheck to EntityId.HasAccessKind.
        /// </summary>
        public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read;

        public virtual bool RequiresEqualityAccessKindCheck => false;

        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel)
        {
            if(contextViewModel == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // Exceptions from resolving the id or calling the service are logged and turn into an
            // empty sequence. BuildDynamicCommands is an iterator, so its body runs only when the
            // caller enumerates the result, after this try has already exited.
            try
            {
                var idOfContextElement = GetContextEntityId(contextViewModel);
                if(idOfContextElement == null)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                // The query carries the parent view's entity id, or null when there is no parent,
                // and is initialized for the resolved element id.
                var queryViewModel = new QueryCurrentElementStateViewModel {ParentViewEntityId = contextViewModel.ParentViewModel?.EntityId};
                queryViewModel.Init(idOfContextElement, null);
                // The as cast turns a result of any other type into null, which is handled below
                // as no commands.
                var viewModel = ViewModelService.ExecuteOperation(ELEMENT_NOTIFICATION_SERVICE_ID, GET_ELEMENT_NOTIFICATION_VIEW_OPERATION, contextViewModel, idOfContextElement, queryViewModel, Enumerable.Empty<ViewModel>(), false, null) as CurrentElementNotificationViewModel;
                if (viewModel == null)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                return BuildDynamicCommands(viewModel);
            }
            catch(Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
        }

        /// <summary>
        /// This overload, which takes explicit element and state ids, always yields nothing; only
        /// the single-argument overload produces commands.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId contextElementId, EntityId currentStateId)
        {
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        public bool ShowDynamicCommands(ViewModel contextViewModel)
        {
            // Revision view models never get observe commands.
            if (contextViewModel == null || contextViewModel.IsRevisionViewModel)
            { 
                return false;
            }

            EntityId idOfContextElement = GetContextEntityId(contextViewModel);

            // The null check comes first so HasAccessKind is never called on a null id; the
            // session-context check runs last.
            return idOfContextElement  != null && idOfContextElement.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck) && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(idOfContextElement);
        }

        /// <summary>
        /// Gets the id of the element the context view model refers to.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        /// The entity id of the context element.
        /// </returns>
        private static EntityId GetContextEntityId(ViewModel contextViewModel)
        {
            // Starts from the view model's own EntityId. When a property named
            // CurrentStateContextEntityId exists, its value wins even if it is null or not an
            // EntityId, since the as cast then yields null.
            EntityId idOfContextElement = contextViewModel.EntityId;

            PropertyInfo p1 = contextViewModel.GetType().GetProperty("CurrentStateContextEntityId");
            if (p1 != null)
            {
                idOfContextElement = p1.GetValue(contextViewModel, null) as EntityId;
            }
            else if (contextViewModel is GraphNodeViewModel nodeViewModel)
            {
                idOfContextElement = nodeViewModel.SemanticElementId;
            }

            return idOfContextElement;
        }

        /// <summary>
        /// Builds the dynamic commands based on a given descriptor data object.
        /// </summary>
        /// <param name="elementNotificationViewModel">The element's observe elements status.</param>
        /// <returns>
        /// A collection of dynamic commands.
        /// </returns>
        private IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(CurrentElementNotificationViewModel elementNotificationViewModel)
        {
            // Create all dynamic commands to set the element's observe status
            if(elementNotificationViewModel.IsElementObserved)
            {
                    // Exactly one element-level command is produced: remove if already observed,
                    // otherwise add. Its command id is the notification view model's InstanceId.
                    yield return new DynamicViewModelCommand(elementNotificationViewModel.InstanceId.ToString(),
                                                          LocalizationService.Localize("ObserveElementDynamicCommandExtension_RemoveNotification").ToString(),
                                                          (vm, context) => ElementNotificationService.RemoveElementFromObserveElements(elementNotificationViewModel,  elementNotificationViewModel.EntityId, false),
                                                          "RemoveNotification", this);
            }
            else
            {
                    yield return new DynamicViewModelCommand(elementNotificationViewModel.InstanceId.ToString(),
                                                            LocalizationService.Localize("ObserveElementDynamicCommandExtension_AddNotification").ToString(),
                                                            (vm, context) => ElementNotificationService.ObserveElement(elementNotificationViewModel, elementNotificationViewModel.EntityId, false),
                                                            "AddNotification", this);
            }

            // Check all state notifications and create commands telling whether the state is observed or not
            foreach(StateNotificationViewModel currentStateViewModel in elementNotificationViewModel.StateNotifications)
            {
                // Each state gets one command. Both branches pass the element's EntityId with the
                // state view model, and the text is the localized pattern formatted with the
                // state's Name.
                if(currentStateViewModel.IsStateObserved)
                {
                    yield return new DynamicViewModelCommand(currentStateViewModel.InstanceId.ToString(),
                       string.Format( LocalizationManager.Instance.LocalizeString("ObserveElementDynamicCommandExtension_RemoveStateNotification"), currentStateViewModel.Name),
                        (vm, context) => ElementNotificationService.RemoveElementFromObserveElements(currentStateViewModel, elementNotificationViewModel.EntityId, false),
                        "RemoveNotification", this);
                }
                else
                {
                    // The add variant uses the constructor overload that takes the state's Icon,
                    // and it has no command-name string.
                    yield return new DynamicViewModelCommand(currentStateViewModel.InstanceId.ToString(),
                                                             string.Format(LocalizationManager.Instance.LocalizeString("ObserveElementDynamicCommandExtension_AddStateNotification"), currentStateViewModel.Name),
                                                              currentStateViewModel.Icon,
                                                             (vm, context) => ElementNotificationService.ObserveElement(currentStateViewModel, elementNotificationViewModel.EntityId, false), this);
                }
            }
        }
    }
}
