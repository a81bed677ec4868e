/*
 * Builds context-menu commands that open a revision in a form dialog, read-only. Candidate
 * revision ids are filtered by IsValidContext and ShowDynamicCommands, and a forms service is then
 * asked which forms fit each revision. Each element and form pair becomes a
 * DynamicProceedToNextViewCmd. Running such a command first calls OpenFormDialog to build the view
 * model, then ShowDialog to display it. Default commands skip the list and target either the
 * service's default form or a form revision the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    /// <summary>
    /// Subclasses choose which revision type ids get commands through EntityType. Its virtual
    /// members let them change the access requirement, the blacklist and how dialogs are opened or
    /// shown.
    /// </summary>
    public abstract class OpenRevisionWithFormDynamicCommandExtensionBase : IGenericDynamicEditWithFormCommand
    {
        /// <summary>
        /// Service and operation ids passed as strings to ViewModelService.ExecuteOperation.
        /// </summary>
        private const string QueryFormsServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
        private const string QueryAvailableFormsForShowRevisionId = "QueryAvailableFormsForShowRevision";
        private const string QueryDefaultFormForRevisionOperationId = "QueryDefaultFormForRevision";

        public abstract string EntityType { get; }
        public string Name => GetType().FullName;
        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.DynamicEditWithForm;
        public bool LoadSubItemsLazy => true;
        public bool CreateSubMenu => true;
        /// <summary>
        /// Localized again on every read, not cached.
        /// </summary>
        public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_ShowRevisionWithForm");
        public int CommandPosition => 1;
        public string NoLazySubItemsMessage => "DynamicCommand_Message_OpenFormNoForms";
        /// <summary>
        /// When no id passes IsValidContext, an empty list comes back without calling the forms
        /// service.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // ToList runs the filter once, so IsValidContext is called once per id even though the
            // result is read twice.
            var entityIds = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();
            if(!entityIds.Any())
            {
                return new List<DynamicViewModelCommand>();
            }
            return InternallyGetDynamicCommands(contextViewModel, entityIds);
        }
        /// <summary>
        /// Single-id form of the method above, with the same validation and the same empty result.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if(!IsValidContext(contextViewModel, devianceEntityId))
            {
                return new List<DynamicViewModelCommand>();
            }
            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }
        /// <summary>
        /// Sends one query model per id in a single service call. The result is cast with "as", so
        /// a null or different return type yields an empty sequence.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            IList<QueryCurrentElementStateViewModel> queryCurrentElementStateViewModels = new List<QueryCurrentElementStateViewModel>();
            foreach(var entityId in devianceEntityIds)
            {
                queryCurrentElementStateViewModels.Add(InitModelForQuery(contextViewModel, entityId));
            }
            IList<ViewModel> required = new List<ViewModel>();
            var availableElementsViewModel = ViewModelService.ExecuteOperation(QueryFormsServiceId, QueryAvailableFormsForShowRevisionId,
                contextViewModel, queryCurrentElementStateViewModels, required) as AvailableElementsViewModel;

            // Elements with no forms are dropped. For example, elements with 2 and 0 forms keep
            // only the first, which gives 2 commands.
            var queryResult = availableElementsViewModel?.AvailableElements.Where(i => i.AvailableForms.Count > 0).ToList();
            if(queryResult == null || !queryResult.Any())
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            return BuildDynamicCommands(contextViewModel, queryResult);
        }

        /// <summary>
        /// Returns null when the context is invalid or when the default-form operation returns no
        /// AvailableFormViewModel.
        /// </summary>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if(!IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }
            var queryCurrentElementStateViewModel = InitModelForQuery(contextViewModel, devianceEntityId);

            IList<ViewModel> required = new List<ViewModel>();

            var query = ViewModelService.ExecuteOperation(QueryFormsServiceId, QueryDefaultFormForRevisionOperationId,
                contextViewModel, devianceEntityId, queryCurrentElementStateViewModel, required) as AvailableFormViewModel;

            return query is null ? null : (IViewModelCommand)InitDynamicCommand(contextViewModel, devianceEntityId, query);
        }

        /// <summary>
        /// Wraps a caller-chosen form without querying the service. The form id must carry the form
        /// revision type id, and the command title ends up empty because Name is empty.
        /// </summary>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId)
        {
            if(!IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }
            if(formEntityId == null || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FormRevision")
            {
                return null;
            }
            var query = new AvailableFormViewModel {Name = string.Empty};
            query.Init(formEntityId);
            return InitDynamicCommand(contextViewModel, devianceEntityId, query);
        }

        /// <summary>
        /// ParentViewEntityId is null when the context view model has no parent.
        /// </summary>
        private static QueryCurrentElementStateViewModel InitModelForQuery(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            var queryCurrentElementStateViewModel = new QueryCurrentElementStateViewModel
            {
                ParentViewEntityId = contextViewModel.ParentViewModel != null ? contextViewModel.ParentViewModel.EntityId : null
            };
            queryCurrentElementStateViewModel.Init(devianceEntityId);
            return queryCurrentElementStateViewModel;
        }

        /// <summary>
        /// Repeats the active-context check that ShowDynamicCommands also makes. It is virtual so
        /// subclasses can add conditions.
        /// </summary>
        public virtual bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return (GetActiveProjectOrOrganization() != null)
                   && ShowDynamicCommands(contextViewModel, devianceEntityId);
        }
        /// <summary>
        /// Flattens elements into one command per element and form, so 2 elements with 2 and 3
        /// forms give 5 commands. Each command targets element.ContextElementId, not the id that
        /// was passed in.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, IEnumerable<AvailableElementViewModel> availableElements)
        {
            IList<DynamicViewModelCommand> dynamicViewModelCommands = new List<DynamicViewModelCommand>();
            foreach(var element in availableElements)
            {
                foreach(var form in element.AvailableForms)
                {
                    dynamicViewModelCommands.Add(InitDynamicCommand(contextViewModel, element.ContextElementId, form));
                }
            }
            return dynamicViewModelCommands;
        }

        /// <summary>
        /// The lambdas capture the context, revision id and form, so no dialog model is built until
        /// the command runs. The first lambda ignores its argument. The command id is
        /// form.EntityId.Id.
        /// </summary>
        private DynamicProceedToNextViewCmd InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId, AvailableFormViewModel form)
        {
            var title = form.Name;
            Func<ViewModel, ViewModel> getViewModelToShowFunc = viewModel => OpenFormDialog(contextViewModel, devianceEntityId, form);
            Action<ViewModel> invokeEditorFunc = viewModelToShow => ShowDialog(viewModelToShow, contextViewModel);

            return new DynamicProceedToNextViewCmd(form.EntityId.Id, title, iconName: "ShowRevisionWithForm", getViewModelToShowFunc, invokeEditorFunc, devianceEntityId, form.StereoTypeHierarchy, this);
        }

        /// <summary>
        /// If a dialog for the same revision is already open, a message view model is returned
        /// instead. ShowDialog recognizes that type and shows it as a message box.
        /// </summary>
        public virtual ViewModel OpenFormDialog(ViewModel contextViewModel, EntityId devianceEntityId, AvailableFormViewModel formModel)
        {
            try
            {
                // The matching reset sits in finally, so the wait cursor is cleared even if the
                // service call throws.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                if(GetOpenedDialogs(devianceEntityId).Any())
                {
                    var revisionOpened = new RevisionOpenedMessageViewModel
                    {
                        Title = LocalizationService.Localize("_MESSAGE_|ShowRevisionWithForm_DialogAlreadyOpen_WarningCaption"),
                        Message = LocalizationService.Localize("_MESSAGE_|ShowRevisionWithForm_DialogAlreadyOpen_WarningMessage")
                    };
                    revisionOpened.InitNew();
                    return revisionOpened;
                }

                IList<ViewModel> required = new List<ViewModel>();
                var entityId = devianceEntityId;
                var formDialogModel = ((FormDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService", "QueryDialogForRevision",
                    contextViewModel, entityId, formModel, required));
                // A WeakReference lets the dialog point back to its context without keeping that
                // view model alive.
                formDialogModel.OwnerViewModel = new WeakReference(contextViewModel);
                // Revisions opened this way are always shown read-only.
                formDialogModel.IsReadOnly = true;
                return formDialogModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Treats a view model as an open dialog when it is flagged as a revision, has an entity id
        /// equal to the given one, and has a type name ending in "DialogModel" or
        /// "DialogViewModel".
        /// </summary>
        private static IList<ViewModel> GetOpenedDialogs(EntityId devianceEntityId)
        {
            return ViewModelFactory.GetViewModels(vm => vm.IsRevisionViewModel)
                .Where(vm => vm.EntityId != null && vm.EntityId.Equals(devianceEntityId))
                .Where(vm => vm.GetType().Name.EndsWith("DialogModel") || vm.GetType().Name.EndsWith("DialogViewModel")).ToList();
        }

        /// <summary>
        /// The finally block removes the shown view model from the factory and resets the cursor.
        /// This happens after a message box, after a dialog closes, and when displaying it throws.
        /// </summary>
        public virtual void ShowDialog(ViewModel viewModelToShow, ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                if(viewModelToShow is RevisionOpenedMessageViewModel revisionOpened)
                {
                    ViewModelService.ViewService.ShowMessageBox(revisionOpened.Message, revisionOpened.Title, contextViewModel);
                    return;
                }
                var formDialogModel = viewModelToShow as FormDialogModel;
                // No FormDialogModel, or one without a layout, falls back to a modal dialog. Only
                // an explicit DocumentPane layout opens a floating pane.
                var containerKind = formDialogModel?.Layout != null ? formDialogModel.Layout.ContainerType : FormLayoutContainerKind.ModalDialog;
                if(containerKind == FormLayoutContainerKind.DocumentPane)
                {
                    // A DocumentPane layout opens as a floating pane instead of going through
                    // ShowDialog.
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, containerKind);
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, null, contextViewModel, containerKind);
                }
            }
            finally
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Checks run in order and the first one that fails returns false. A null revision id or no
        /// active project or organization hides the commands.
        /// </summary>
        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if(GetActiveProjectOrOrganization() == null || devianceEntityId == null)
            {
                return false;
            }
            // state revisions are only offered when the context itself is a state revision
            if(contextViewModel.EntityId != null && contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision" && devianceEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision")
            {
                return false;
            }
            // Deleted revision stubs never get commands.
            if(devianceEntityId is RevisionEntityId {IsDeletedRevisionStub: true})
            {
                return false;
            }
            // By default this requires Read access, with RequiresEqualityAccessKindCheck passed as
            // false.
            if (!devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck))
            {
                return false;
            }
            if (!devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck))
            {
                return false;
            }
            // only show for ElementRevisions at the moment
            if(devianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision")
            {
                return false;
            }
            // currently not available for all revisions
            if(GetBlacklistedEntityTypes().Contains(devianceEntityId.EntityTypeId))
            {
                return false;
            }
            // "*" matches any type that passed the earlier checks. Otherwise the type id must
            // equal EntityType exactly.
            return EntityType == "*" || devianceEntityId.EntityTypeId == EntityType;
        }

        /// <summary>
        /// SupportSharedContextMenuGroup returns true, so the condition is always false and the
        /// name always comes from DevianceSubMenuName. The last dot-separated segment of the type
        /// id is inserted into it, so "A.B.Widget" supplies "Widget".
        /// </summary>
        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return contextViewModel.EntityId != null && contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId) && !SupportSharedContextMenuGroup
                ? SubMenuName
                : string.Format(DevianceSubMenuName, devianceEntityId.EntityTypeId.Split('.').Last());
        }
        /// <summary>
        /// Used as a string.Format pattern with the short type name as argument 0.
        /// </summary>
        public virtual string DevianceSubMenuName => LocalizationService.Localize("DynamicMenuHeader_OpenFormDeviance");

        public string GetSubMenuIconName()
        {
            return "DynamicMenuHeader_ShowRevisionWithForm";
        }
        public string GroupName => "ManipulativeCommands";
        public long Weight => 2;
        public bool SupportSharedContextMenuGroup => true;

        public string ContextMenuGroupKey => "DynamicFormGroup_ShowRevisionWithForm";

        /// <summary>
        /// Empty by default, and overridable by subclasses.
        /// </summary>
        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[] { };
        }

        /// <summary>
        /// Overriding this changes which revision type ids ShowDynamicCommands rejects.
        /// </summary>
        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            return FormBlacklistEntityTypes.EntityOrWrapperRevisions;
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Entity;
        
        public virtual bool ShowInContextMenu => true;

        public virtual bool ShowInExtendedContextMenuOnly => false;

        /// <summary>
        /// The access level a revision id must grant before commands are offered for it.
        /// </summary>
        public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read;

        /// <summary>
        /// Forwarded to HasAccessKind in ShowDynamicCommands together with
        /// ContextRequiredAccessKind.
        /// </summary>
        public virtual bool RequiresEqualityAccessKindCheck { get; } = false;

        /// <summary>
        /// A null result means no active project or organization, so IsValidContext and
        /// ShowDynamicCommands both return false.
        /// </summary>
        private static ViewModel GetActiveProjectOrOrganization()
        {
            return WorkspaceService.GetActiveContext();
        }
    }
    /// <summary>
    /// Uses the "*" wildcard, so every revision type that passes the other checks in
    /// ShowDynamicCommands gets commands.
    /// </summary>
    [IsSessionContextIndependent]
    public class GenericOpenRevisionWithFormDynamicCommandExtension : OpenRevisionWithFormDynamicCommandExtensionBase
    {
        public override string EntityType => "*";
    }
}
