/*
 * Builds a context-menu submenu of "change state" commands for a model element and runs the chosen
 * state change through service operations. Two GetDynamicCommands entry points first find the
 * element's current state. For an element in the current session context, they look it up in the
 * active context's available state machines and refresh that context once if it is missing. For
 * any other element, a service operation returns the state together with its state machine. The
 * state then goes to one of two lazy builders, which yield one command per reachable state or per
 * outgoing transition, and each command's action calls a static ChangeState method that logs
 * failures to ErrorProvider; ShowDynamicCommands and IsAvailableInFunctionalScopes decide whether
 * the menu appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions
{
    /// <summary>
    /// Holds no instance state: every setting is a constant property, and the virtual ones let a
    /// subclass change visibility and access gating without touching command building.
    /// </summary>
    public class ChangeStateDynamicCommandExtension : IDynamicViewModelCommandExtension, IDynamicViewModelCommandExtensionBase, IFunctionalScopeAvailabilityHandler
    {
        public string Name
        {
            // Uses the runtime type's full name, so a subclass reports its own name;
            // IsAvailableInFunctionalScopes compares this string against hidden command names, so
            // renaming the class or namespace changes which hidden entries match.
            get { return GetType().FullName; }
        }

        public CommandExtensionKind CommandExtensionKind
        {
            get { return (CommandExtensionKind.ModelTreeContextMenuCommandExtensionType); }
        }

        /// <summary>
        /// Builds commands for an explicit element id; everything produced here goes through
        /// BuildDynamicCommandsForId, so the actions target contextElementId rather than the view's
        /// own EntityId.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel,
                                                                       EntityId contextElementId, EntityId currentStateId)
        {
            try
            {
                // The access check runs before any lookup or service call, so elements without
                // change-state access cost nothing and get an empty menu.
                if (contextElementId.HasChangeStateAccessKind() == false)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextElementId, true,
                                                                                            false))
                {
                    var activeContext = WorkspaceService.GetActiveContext();
                    // Both values are needed: the context view is passed into the built commands,
                    // and the active context is what gets refreshed below.
                    if (contextViewModel == null || activeContext == null)
                    {
                        return Enumerable.Empty<DynamicViewModelCommand>();
                    }

                    // the view in session context should be always up to date
                    StateViewModel currentStateView =
                        WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast
                            <AvailableStateMachineViewModel>()
                                        .SelectMany(cur => cur.States)
                                        .FirstOrDefault(state => currentStateId.EqualsIgnoreVersion(state.EntityId));

                    // last chance: ask to trigger a refresh of the current session context view and hope that it will return with the current state view
                    if (currentStateView == null)
                    {
                        // The refresh is triggered at most once per call; whatever it produces is
                        // picked up by the repeated lookup that follows.
                        ViewModelService.RefreshViewModel(activeContext, 0, false);
                    }

                    // The lookup runs again whether or not the first one succeeded; a state still
                    // missing after the refresh falls through to the empty result at the end of
                    // the try block.
                    currentStateView =
                        WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast
                            <AvailableStateMachineViewModel>()
                                        .SelectMany(cur => cur.States)
                                        .FirstOrDefault(state => currentStateId.EqualsIgnoreVersion(state.EntityId));
                    if (currentStateView != null)
                    {
                        return BuildDynamicCommandsForId(contextViewModel, contextElementId, currentStateView);
                    }
                }
                else
                {
                    // query the user context for contextElementId by asynch call to api
                    var viewOperation = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
                    // Used when the element is outside the session context, so the active
                    // context's state machines cannot be used; this operation returns the
                    // element's state together with its own state machine.
                    var action = "GetElementStateWithStateMachineView";

                    var argumentList = new List<ViewModel>();

                    // The parent view's id is passed along when there is one; with no parent it
                    // stays null.
                    var requestModel = new QueryCurrentElementStateViewModel
                        {
                        ParentViewEntityId = contextViewModel.ParentViewModel != null ? contextViewModel.ParentViewModel.EntityId : null
                        };

                    requestModel.Init(contextElementId, null);

                    // The cast with "as" turns a result of any other type into null, which the
                    // next check treats like a missing answer.
                    var elementStateView = ViewModelService.ExecuteOperation(viewOperation, action, contextViewModel,
                                                                             contextElementId, requestModel,
                                                                             argumentList, false,
                                                                             null) as CurrentElementStateWithStateMachineViewModel;

                    // Any of the three missing parts means no menu; the state machine is needed to
                    // resolve the current state id into a state view.
                    if (elementStateView == null || elementStateView.CurrentStateId == null || elementStateView.StateMachine == null)
                    {
                        return Enumerable.Empty<DynamicViewModelCommand>();
                    }

                    // The current state is resolved against the returned machine's own States and
                    // not against the active context's machines.
                    StateViewModel startState = elementStateView.StateMachine.States.FirstOrDefault(state => elementStateView.CurrentStateId.EqualsIgnoreVersion(state.EntityId));
                    if (startState != null)
                    {
                        return BuildDynamicCommandsForId(contextViewModel, contextElementId, startState);

                    }
                }

                // Reached when a state lookup in either branch found nothing.
                return Enumerable.Empty<DynamicViewModelCommand>();
             }
            catch (Exception error)
            {
                // Exceptions thrown while resolving the state are logged and produce an empty
                // menu. The builders are iterators, so their bodies run only when the caller
                // enumerates the result, and exceptions thrown during that enumeration are not
                // caught here.
                ErrorProvider.Instance.AddError(error);
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
        }

        public bool IsAvailableInFunctionalScopes(ViewModel contextViewModel)
        {
            // The element's stereotype decides which command names are hidden. A context with no
            // resolvable id has no stereotype, so nothing is hidden for it.
            EntityId elementFunctionalScopeId = GetContextEntityId(contextViewModel);
            if (elementFunctionalScopeId == null)
            {
                return true;
            }
            // The hidden names are looked up by the stereotype id of the id that
            // GetContextEntityId resolves, so two elements with the same stereotype get the same
            // answer.
            IEnumerable<string> hiddenCommandNames =
                ApplicationService.WorkspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(
                    elementFunctionalScopeId.StereoTypeId);

            // Example: if the cached list for the stereotype contains this class's full name, the
            // extension is unavailable; an empty list makes it available.
            return hiddenCommandNames.Contains(Name) == false;
        }

        public bool ShowDynamicCommands(ViewModel contextViewModel)
        {
            // Revision views never offer state changes; these cheap checks run before any
            // workspace query.
            if (contextViewModel == null || contextViewModel.IsRevisionViewModel)
            {
                return false;
            }

            // A state machine must be present
            if (WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Any() == false)
            {
                return false;
            }

            // Determine the element id
            EntityId viewEntityId = GetContextEntityId(contextViewModel);
            // A view whose id cannot be resolved gets no menu, unlike
            // IsAvailableInFunctionalScopes, which treats that case as available.
            if (viewEntityId == null)
            {
                return false;
            }

            // The access kind and the equality flag come from the virtual properties, so a
            // subclass's overrides change this gate. The element must also be in the current
            // session context for the menu to show.
            return viewEntityId.HasAccessKind(this.ContextRequiredAccessKind, this.RequiresEqualityAccessKindCheck) &&
                   CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(viewEntityId);
        }

        /// <summary>
        /// Derives the element id from the view itself and builds commands with
        /// BuildDynamicCommands, whose actions target the returned element-state view rather than
        /// the derived id.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel)
        {
            try
            {
                if (contextViewModel == null)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                EntityId viewEntityId = GetContextEntityId(contextViewModel);
                if (viewEntityId == null)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                var viewOperation = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
                var argumentList = new List<ViewModel>();

                // The request is built once and shared by both branches, so both service calls
                // describe the same element and parent.
                var requestModel = new QueryCurrentElementStateViewModel
                {
                    ParentViewEntityId = (contextViewModel.ParentViewModel != null) ? contextViewModel.ParentViewModel.EntityId
                                                                                    : null
                };

                requestModel.Init(viewEntityId, null);

                if (CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(viewEntityId))
                {
                    var activeContext = WorkspaceService.GetActiveContext();
                    if (activeContext == null)
                    {
                        return Enumerable.Empty<DynamicViewModelCommand>();
                    }

                    // Inside the session context only the current state id is fetched; the state
                    // machine itself is taken from the active context below.
                    var viewAction = "GetElementStateView";

                    var elementStateView = ViewModelService.ExecuteOperation(viewOperation, viewAction, contextViewModel, viewEntityId, requestModel, argumentList, false, null) as CurrentElementStateViewModel;

                    if (elementStateView == null || elementStateView.CurrentStateId == null)
                    {
                        return Enumerable.Empty<DynamicViewModelCommand>();
                    }

                    // The state id comes from the service answer, but the state view must come
                    // from the active context's machines, because BuildDynamicCommands reads the
                    // state's parent machine.
                    StateViewModel currentStateView =
                    WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast
                        <AvailableStateMachineViewModel>()
                                    .SelectMany(cur => cur.States)
                                    .FirstOrDefault(state => elementStateView.CurrentStateId.EqualsIgnoreVersion(state.EntityId));

                    // last chance: ask to trigger a refresh of the current session context view and hope that it will return with the current state view
                    if (currentStateView == null)
                    {
                        ViewModelService.RefreshViewModel(activeContext, 0, false);
                    }

                    currentStateView =
                    WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast
                        <AvailableStateMachineViewModel>()
                                    .SelectMany(cur => cur.States)
                                    .FirstOrDefault(state => elementStateView.CurrentStateId.EqualsIgnoreVersion(state.EntityId));
                    if (currentStateView != null)
                    {
                        // The returned element-state view becomes the command context, so the
                        // transition actions later fire against its EntityId.
                        return BuildDynamicCommands(elementStateView, currentStateView);
                    }

                }
                else
                {
                    // query the element context for viewEntityId by asynch call to api
                    var viewAction = "GetElementStateWithStateMachineView";

                    // Outside the session context, the state and its machine arrive together from
                    // the service, as in the id-based overload.
                    var elementStateView = ViewModelService.ExecuteOperation(viewOperation, viewAction, contextViewModel, viewEntityId, requestModel, argumentList, false, null) as CurrentElementStateWithStateMachineViewModel;

                    if (elementStateView == null || elementStateView.CurrentStateId == null || elementStateView.StateMachine == null)
                    {
                        return Enumerable.Empty<DynamicViewModelCommand>();
                    }

                    StateViewModel currentStateView = elementStateView.StateMachine.States.FirstOrDefault(state => elementStateView.CurrentStateId.EqualsIgnoreVersion(state.EntityId));
                    if(currentStateView != null)
                    {
                        return BuildDynamicCommands(elementStateView, currentStateView);
                    }
                }

                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            catch (Exception error)
            {
                ErrorProvider.Instance.AddError(error);
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
        }

        /// <summary>
        /// Picks the id in this order: a public CurrentStateContextEntityId property found by
        /// reflection wins, even when its value is null or not an EntityId; otherwise a
        /// GraphNodeViewModel yields its SemanticElementId; otherwise the view's own EntityId is
        /// used. For example, a diagram node maps to the element it shows and not to the node.
        /// contextViewModel must not be null.
        /// </summary>
        private static EntityId GetContextEntityId(ViewModel contextViewModel)
        {
            EntityId viewEntityId = contextViewModel.EntityId;
            var currentStateContextProperty = contextViewModel.GetType().GetProperty("CurrentStateContextEntityId");

            if (currentStateContextProperty != null)
            {
                viewEntityId = currentStateContextProperty.GetValue(contextViewModel, null) as EntityId;
            }
            else
            {
                var nodeViewModel = contextViewModel as GraphNodeViewModel;
                if (nodeViewModel != null)
                {
                    viewEntityId = nodeViewModel.SemanticElementId;
                }
            }
            return viewEntityId;
        }

        /// <summary>
        /// Runs lazily as an iterator. When the machine allows triggering several transitions at
        /// once, it offers one command per accessible state and passes the state view itself to
        /// ChangeState. Otherwise it offers one command per outgoing transition and fires the
        /// transition's event type against the context view's EntityId.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel stateContextView, StateViewModel currentStateView)
        {
            if (currentStateView == null)
            {
                yield break;
            }
            // Relies on the state's parent view being an AvailableStateMachineViewModel, because
            // its flag selects the mode and its States resolve transition targets.
            var stateMachineViewModel = currentStateView.ParentViewModel as AvailableStateMachineViewModel;
            
            if (stateMachineViewModel.AllowTriggeringMultipleStateTransitionsAtOnce)
            {
                // States are ordered by Position, then by Name. For example, (2, "Closed"), (1,
                // "Review") and (1, "Draft") become Draft, Review, Closed. ToList sorts the set
                // once before the first command is yielded.
                foreach (StateViewModel accessibleState in
                    currentStateView.GetAccessibleStates()
                                    .OrderBy(state => state.Position)
                                    .ThenBy(state => state.Name)
                                    .ToList())
                {
                    // The command id is the state's InstanceId as a string. A state without an
                    // icon uses the constructor overload that takes the "EmptyState" key instead
                    // of an icon. Each lambda captures its own accessibleState, because C# scopes
                    // a foreach variable per iteration.
                    if (accessibleState.Icon != null)
                    {
                        yield return
                            new DynamicViewModelCommand(accessibleState.InstanceId.ToString(),
                                                        accessibleState.Name, accessibleState.Icon,
                                                        (viewModel, context) => ChangeState(stateContextView, accessibleState),
                                                        this);
                    }
                    else
                    {
                        yield return
                            new DynamicViewModelCommand(accessibleState.InstanceId.ToString(), accessibleState.Name,
                                                        (viewModel, context) => ChangeState(stateContextView, accessibleState),
                                                        "EmptyState", this);
                    }
                }
            }
            else
            {
                // Transitions that target any state come first, since the descending order puts
                // true before false. The rest follow by target state position, then by event type
                // name, so "Approve" to position 1 precedes "Close" to position 3.
                foreach (TransitionTypeViewModel transition in
                    currentStateView.OutgoingTransitions.OrderByDescending(t => t.IsTargetAnyState)
                                    .ThenBy(t => t.TargetStatePosition)
                                    .ThenBy(t => t.EventTypeName)
                                    .ToList())
                {
                    // An any-state transition borrows the current state as its target for the
                    // icon. Other transitions search the machine's States with == on
                    // TargetStateId, and a transition whose target is not found is left out of the
                    // menu.
                    StateViewModel targetState = transition.IsTargetAnyState ? currentStateView
                                           : stateMachineViewModel.States.FirstOrDefault(
                                               state => state.EntityId == transition.TargetStateId);
                    if (targetState != null)
                    {
                        if (targetState.Icon != null)
                        {
                            // The label is the event type name and the icon comes from the target
                            // state; the action sends the event type id, not the target state.
                            yield return new DynamicViewModelCommand(transition.InstanceId.ToString(),
                                                                     transition.EventTypeName, targetState.Icon,
                                                                     (viewModel, context) => ChangeState(stateContextView, stateContextView.EntityId, transition.EventTypeId),
                                                                     this);
                        }
                        else
                        {
                            yield return
                                new DynamicViewModelCommand(transition.InstanceId.ToString(), transition.EventTypeName,
                                                            (viewModel, context) => ChangeState(stateContextView, stateContextView.EntityId, transition.EventTypeId),
                                                            "EmptyState", this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors BuildDynamicCommands, but every action targets contextElementId. In the
        /// several-at-once mode, actions go through ChangeStateWithDevianceEntityId, which wraps
        /// that id in its own context view.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> BuildDynamicCommandsForId(ViewModel stateContextView, EntityId contextElementId, StateViewModel currentStateView)
        {
            if (currentStateView == null)
            {
                yield break;
            }
            var stateMachineViewModel = currentStateView.ParentViewModel as AvailableStateMachineViewModel;

            if (stateMachineViewModel.AllowTriggeringMultipleStateTransitionsAtOnce)
            {
                foreach (StateViewModel accessibleState in
                    currentStateView.GetAccessibleStates()
                                    .OrderBy(state => state.Position)
                                    .ThenBy(state => state.Name)
                                    .ToList())
                {
                    if (accessibleState.Icon != null)
                    {
                        yield return
                            new DynamicViewModelCommand(accessibleState.InstanceId.ToString(),
                                                        accessibleState.Name, accessibleState.Icon,
                                                        (viewModel, context) => ChangeStateWithDevianceEntityId(stateContextView, contextElementId, accessibleState),
                                                        this);
                    }
                    else
                    {
                        yield return
                            new DynamicViewModelCommand(accessibleState.InstanceId.ToString(), accessibleState.Name,
                                                        (viewModel, context) => ChangeStateWithDevianceEntityId(stateContextView, contextElementId, accessibleState),
                                                        "EmptyState", this);
                    }
                }
            }
            else
            {
                // There is no ToList here; OrderBy buffers and sorts its whole source when
                // enumeration starts, so the order matches BuildDynamicCommands.
                foreach (TransitionTypeViewModel transition in
                    currentStateView.OutgoingTransitions.OrderByDescending(t => t.IsTargetAnyState)
                                    .ThenBy(t => t.TargetStatePosition)
                                    .ThenBy(t => t.EventTypeName))
                {
                    StateViewModel targetState = transition.IsTargetAnyState ? currentStateView
                                           : stateMachineViewModel.States.FirstOrDefault(
                                               state => state.EntityId == transition.TargetStateId);
                    if (targetState != null)
                    {
                        if (targetState.Icon != null)
                        {
                            yield return new DynamicViewModelCommand(transition.InstanceId.ToString(),
                                                                     transition.EventTypeName, targetState.Icon,
                                                                     (viewModel, context) => ChangeState(stateContextView, contextElementId, transition.EventTypeId),
                                                                     this);
                        }
                        else
                        {
                            yield return
                                new DynamicViewModelCommand(transition.InstanceId.ToString(), transition.EventTypeName,
                                                            (viewModel, context) => ChangeState(stateContextView, contextElementId, transition.EventTypeId),
                                                            "EmptyState", this);
                        }
                    }
                }
            }
        }

        #region IDynamicViewModelCommandExtension Members

        public bool CreateSubMenu { get { return true; } }
        /// <summary>
        /// Localized on every read, unlike NoLazySubItemsMessage, which returns its resource key as
        /// is.
        /// </summary>
        public string SubMenuName { get { return LocalizationService.Localize("DynamicViewModelCommand_SubMenu_ChangeState"); } }

        /// <summary>
        /// Sends the target state view as the argument and contextView as the context. A
        /// ResultViewModel with BooleanResult false and a non-empty StringResult becomes a
        /// GeneralError. A failed result with no message, or an answer of any other type, is
        /// silently ignored.
        /// </summary>
        public static void ChangeState(ViewModel contextView, StateViewModel state)
        {
            try
            {
                var viewOperation = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
                var viewAction = "TriggerStateChange";

                var changeStateResult = ViewModelService.ExecuteOperation(viewOperation, viewAction, contextView, state, new List<ViewModel>(), false, null) as ResultViewModel;

                if (changeStateResult != null && changeStateResult.BooleanResult == false && !string.IsNullOrEmpty(changeStateResult.StringResult))
                {
                    ErrorProvider.Instance.AddError(new GeneralError(changeStateResult.StringResult, string.Empty));
                }
            }
            catch (Exception error)
            {
                ErrorProvider.Instance.AddError(error);
            }
        }

        /// <summary>
        /// Packs the event id with LocalVersionCheck set and initialises the model with the element
        /// id and the context view's OwnerEntityId. A null contextView throws inside the try and is
        /// logged. The operation's result is not examined.
        /// </summary>
        public static void ChangeState(ViewModel contextView, EntityId contextElementId, EntityId eventId)
        {
            try
            {
                var stateInfo = new ChangeProcessStateInfoModel
                                    {
                                        EventId = eventId,
                                        LocalVersionCheck = true
                                    };

                stateInfo.Init(contextElementId, contextView.OwnerEntityId);

                TriggerStateChange(stateInfo);
            }
            catch (Exception error)
            {
                ErrorProvider.Instance.AddError(error);
            }
        }

        /// <summary>
        /// Wraps contextElementId in a new EntityContextViewModel, so the operation's context is
        /// that element rather than contextView. The target state view is sent as the argument, and
        /// the result is not examined.
        /// </summary>
        public static void ChangeStateWithDevianceEntityId(ViewModel contextView, EntityId contextElementId, StateViewModel stateViewModel)
        {
            try
            {
                EntityContextViewModel entityViewModel = new EntityContextViewModel();
                entityViewModel.Init(contextElementId, null);

                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService", "TriggerStateChange", entityViewModel, stateViewModel, new List<ViewModel>(), false, null);
            }
            catch (Exception error)
            {
                ErrorProvider.Instance.AddError(error);
            }
        }

        /// <summary>
        /// The same model is passed as both context and argument. There is no try here, so callers
        /// must catch exceptions; ChangeState does.
        /// </summary>
        private static void TriggerStateChange(ChangeProcessStateInfoModel changeStateInfo)
        {
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService", "TriggerStateChange", changeStateInfo, changeStateInfo, new List<ViewModel>(), false, null);
        }

        /// <summary>
        /// A fixed position of 1 for the command among the other extensions.
        /// </summary>
        public int CommandPosition
        {
            get { return 1; }
        }

        #endregion

        #region IDynamicViewModelCommandExtensionBase Members

        public bool LoadSubItemsLazy
        {
            get { return true; }
        }

        public string NoLazySubItemsMessage
        {
            // Returns the resource key itself, not localized text.
            get { return ("DynamicViewModelCommand_SubMenu_NoLazySubItemsMessage"); }
        }

        public string GroupName
        {
            get { return ("ManipulativeCommands"); }
        }

        public long Weight
        {
            // A fixed weight of 3, returned alongside the "ManipulativeCommands" group name.
            get { return 3; }
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get { return DynamicViewModelCommandExecutionContext.None; }
        }

        public virtual bool ShowInContextMenu
        {
            get { return true; }
        }

        public virtual bool ShowInExtendedContextMenuOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Read only by ShowDynamicCommands; the id-based GetDynamicCommands checks
        /// HasChangeStateAccessKind directly, so overriding this does not change that path.
        /// </summary>
        public virtual AccessKind ContextRequiredAccessKind
        {
            get { return (AccessKind.ChangeState); }
        }

        /// <summary>
        /// With false, ShowDynamicCommands asks HasAccessKind for a non-equality check of
        /// ContextRequiredAccessKind.
        /// </summary>
        public virtual bool RequiresEqualityAccessKindCheck
        {
            get { return (false); }
        }

        #endregion
    }
}
