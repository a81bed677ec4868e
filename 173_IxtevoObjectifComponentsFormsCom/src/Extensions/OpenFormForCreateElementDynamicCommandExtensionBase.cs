/*
 * Supplies context-menu commands that create a new element through a form, for the entity type
 * that a subclass names in EntityType. GetDynamicCommands keeps only the deviance entity ids that
 * pass ShowDynamicCommands and sends them in one query to the forms service. It then builds one
 * command for each element and available form pair. Each command holds closures, so OpenFormDialog
 * fetches and configures the dialog model only when the command runs, and ShowDialog then displays
 * it and removes it from the view model factory. Both GetDefaultCommand overloads skip the query
 * and build one command for a known form.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
    using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

    public abstract class OpenFormForCreateElementDynamicCommandExtensionBase : IGenericDynamicCreateWithFormConfigurableCommand
    {
        /// <summary>
        /// The forms service id is used for both queries and is also set as the dialog's custom
        /// save service, so saving the form goes back to this service's CreateElement operation.
        /// </summary>
        private const string QueryFormsServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";

        private const string QueryAvailableFormsForCreateId = "QueryAvailableFormsForCreate";

        #region implement IDynamicViewModelCommandExtensionBase

        /// <summary>
        /// Subclasses return "*" to accept any entity type; any other value must equal the deviance
        /// entity's EntityTypeId exactly, as checked at the end of ShowDynamicCommands.
        /// </summary>
        public abstract string EntityType { get; }

        public string Name
        {
            get
            {
                // The runtime type's full name is used, so each subclass reports its own name
                // without overriding this.
                return this.GetType().FullName;
            }
        }

        public CommandExtensionKind CommandExtensionKind
        {
            get
            {
                return CommandExtensionKind.ContextMenu;
            }
        }

        public bool LoadSubItemsLazy
        {
            get
            {
                return true;
            }
        }

        public bool CreateSubMenu
        {
            get
            {
                return true;
            }
        }

        public string SubMenuName
        {
            get
            {
                // Localized on every read; DevianceSubMenuName replaces it in GetSubMenuName when
                // the context entity differs from the deviance entity.
                return LocalizationService.Localize("DynamicMenuHeader_OpenFormForCreateElement");
            }
        }

        public int CommandPosition
        {
            get
            {
                return 1;
            }
        }

        public string NoLazySubItemsMessage
        {
            get
            {
                // Returned as a localization key, not as localized text, unlike SubMenuName.
                return "DynamicCommand_Message_OpenFormNoForms";
            }
        }

        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // ToList runs the validity check once per id; if no id passes, an empty list is
            // returned and the forms service is never queried.
            var validDevianceEntityIds = devianceEntityIds.Where(dei => this.IsValidContext(contextViewModel, dei)).ToList();
            if (!validDevianceEntityIds.Any())
            {
                return new List<DynamicViewModelCommand>();
            }
            return this.InternallyGetDynamicCommands(contextViewModel, validDevianceEntityIds);
        }

        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (!this.IsValidContext(contextViewModel, devianceEntityId))
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            // Wraps the single id in a list so both overloads share the same query path.
            return this.InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }

        /// <summary>
        /// Builds one QueryCurrentElementStateViewModel per deviance id, and all of them go to the
        /// service in a single ExecuteOperation call.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            var inlineViewModels = new List<ViewModel>();
            var queryArgs = new List<QueryCurrentElementStateViewModel>();
            foreach (var devianceEntityId in devianceEntityIds)
            {
                var queryArg = new QueryCurrentElementStateViewModel();
                queryArg.Init(devianceEntityId);
                queryArgs.Add(queryArg);
            }

            // The "as" cast gives null if the service returns another type; the null-conditional
            // then leaves availableElements null, which the check below turns into an empty
            // result.
            var availableElementsResult = ViewModelService.ExecuteOperation(QueryFormsServiceId, QueryAvailableFormsForCreateId, contextViewModel, queryArgs, inlineViewModels) as AvailableElementsViewModel;
            // Elements without forms are dropped; for example, with one element offering 2 forms
            // and another offering 0, only the first is kept and 2 commands result.
            var availableElements = availableElementsResult?.AvailableElements.Where(i => i.AvailableForms.Count > 0).ToList();
            if (availableElements == null || !availableElements.Any())
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            return this.BuildDynamicCommands(contextViewModel, availableElements);
        }

        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId)
        {
            if (!this.IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }

            // Only ids of the Form entity type are accepted; any other id, or null, gives no
            // default command.
            if (formEntityId == null || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form")
            {
                return null;
            }

            // Name starts empty, and the caption passed below is whatever Name holds after Init.
            var formModel = new AvailableFormViewModel { Name = string.Empty };
            formModel.Init(formEntityId);
            var availableElemModel = new AvailableElementViewModel();
            availableElemModel.Init(devianceEntityId);
            // Unlike the other overload, the element model is initialised with the deviance id and
            // already carries the form id.
            availableElemModel.ContextFormId = formEntityId;
            return this.InitDynamicCommand(contextViewModel, devianceEntityId, formEntityId, formModel.StereoTypeHierarchy, availableElemModel, formModel.Name);
        }

        public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return this.ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        #endregion

        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, IList<AvailableElementViewModel> availableElements)
        {
            // Nested loops give one command per element and form pair, in service order; elements
            // with 2 and 3 forms yield 5 commands.
            IList<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();
            foreach (var availableElement in availableElements)
            {
                var devianceEntityId = availableElement.ContextElementId;
                foreach (var form in availableElement.AvailableForms)
                {
                    var formEntityId = form.EntityId;
                    var availableElementModel = availableElement;

                    // Each command's closures capture this iteration's element, form id and
                    // deviance id.
                    var cmd = this.InitDynamicCommand(contextViewModel, devianceEntityId, formEntityId, form.StereoTypeHierarchy, availableElementModel, form.Name);
                    commands.Add(cmd);
                }
            }

            return commands;
        }

        private DynamicProceedToNextViewCmd InitDynamicCommand(
            ViewModel contextViewModel,
            EntityId devianceEntityId,
            EntityId formEntityId,
            string stereoTypeHierarchy,
            AvailableElementViewModel availableElement,
            string commandCaption)
        {
            // The view model argument of the closure is ignored; the dialog is built only from the
            // values captured here, and only when the command executes.
            Func<ViewModel, ViewModel> openFormFunc = viewModel => this.OpenFormDialog(contextViewModel, devianceEntityId, formEntityId, availableElement);
            Action<ViewModel> showFormFunc = viewModelToShow => { this.ShowDialog(viewModelToShow, contextViewModel); };
            // The form entity's Id becomes the command identifier and "CreateWithForm" is passed
            // as a fixed string; this extension instance travels with the command.
            return new DynamicProceedToNextViewCmd(formEntityId.Id, commandCaption, "CreateWithForm", openFormFunc, showFormFunc, devianceEntityId, stereoTypeHierarchy, this);
        }

        /// <summary>
        /// Opens form dialog.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="devianceEntityId">Deviance entity id.</param>
        /// <param name="formEntityId">Form entity id.</param>
        /// <param name="availableElementModel">Available Element Model.</param>
        /// <returns>Form dialog.</returns>
        public virtual ViewModel OpenFormDialog(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId, AvailableElementViewModel availableElementModel)
        {
            // The finally block resets the busy cursor even when the service call or the cast
            // throws.
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Busy);

                // Writes the form id into the captured element model before the call, so the
                // service receives the chosen form.
                availableElementModel.ContextFormId = formEntityId;
                // Direct cast: a result of another type throws InvalidCastException instead of
                // giving null.
                var formDialogModel = (FormDialogModel)ViewModelService.ExecuteOperation(QueryFormsServiceId, "OpenFormDialogForCreateElement", contextViewModel, devianceEntityId, availableElementModel, new List<ViewModel>());
                // Graph nodes replace the context entity with their semantic element; the service
                // call above still got the original deviance id.
                if (contextViewModel is GraphNodeViewModel)
                {
                    devianceEntityId = ((GraphNodeViewModel)contextViewModel).SemanticElementId;
                }

                formDialogModel.OwnerViewModel = new WeakReference(contextViewModel);
                formDialogModel.ContextEntityId = devianceEntityId;
                formDialogModel.CustomSaveServiceId = QueryFormsServiceId;
                formDialogModel.CustomSaveOperationId = "CreateElement";
                // The dialog opens read-only unless the context view model has create access.
                formDialogModel.IsReadOnly = !contextViewModel.HasCreateAccessKind;

                return formDialogModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="viewModelToShow">The dialog to show.</param>
        /// <param name="contextViewModel">Entity.</param>
        public virtual void ShowDialog(ViewModel viewModelToShow, ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Busy);
                var formDialogModel = viewModelToShow as FormDialogModel;
                // Without a FormDialogModel or a layout, the dialog falls back to a modal dialog.
                var containerKind = formDialogModel != null && formDialogModel.Layout != null ? formDialogModel.Layout.ContainerType : FormLayoutContainerKind.ModalDialog;

                // Document pane layouts open as a floating pane; every other container kind goes
                // to the view service's ShowDialog together with that kind.
                if (containerKind == FormLayoutContainerKind.DocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, containerKind);
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, null, contextViewModel, containerKind);
                }
            }
            finally
            {
                // Runs whether showing succeeded or threw, so the shown view model is removed from
                // the factory once the show call returns.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Checks if this extension is valid for the specified context.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="devianceEntityId">Deviance entityid.</param>
        /// <returns>True if this element is valid in this context.</returns>
        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Without an active workspace context, no commands are offered.
            var selectionIsNull = WorkspaceService.GetActiveContext() == null;

            if (selectionIsNull || devianceEntityId == null)
            {
                return false;
            }

            // An IState deviance entity is allowed only when the context has no entity id or its
            // entity is itself an IState; for example, an IState under a context of another type
            // is rejected.
            if (!(contextViewModel.EntityId == null || contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState") && devianceEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                return false;
            }

            // Uses the overridable access kind (Create by default) and equality flag (false by
            // default) to decide whether the deviance entity qualifies.
            if (!devianceEntityId.HasAccessKind(this.ContextRequiredAccessKind, this.RequiresEqualityAccessKindCheck))
            {
                return false;
            }

            // Only entities whose supertype is IElement can get a create-with-form command.
            if (devianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                return false;
            }

            // Graph edges never show these commands.
            if (contextViewModel is GraphEdgeViewModel)
            {
                return false;
            }

            // ignore blacklist for open form command if editor has pattern context viewmodel
            if (!(contextViewModel != null && contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"))
            {
                // The blacklist is matched against the exact EntityTypeId with Contains.
                if (this.GetBlacklistedEntityTypes().Contains(devianceEntityId.EntityTypeId))
                {
                    return false;
                }
            }

            return this.EntityType == "*" || devianceEntityId.EntityTypeId == this.EntityType;
        }

        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // A context entity that is null or differs ignoring version gives the deviance header,
            // formatted with the last dot-separated segment of the type id; for example,
            // "A.B.Requirement" supplies "Requirement".
            return contextViewModel.EntityId == null || !contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId)
                ? string.Format(this.DevianceSubMenuName, devianceEntityId.EntityTypeId.Split('.').Last())
                : this.SubMenuName;
        }

        public virtual string DevianceSubMenuName
        {
            get
            {
                return LocalizationService.Localize("DynamicMenuHeader_OpenFormForCreateElementDeviance");
            }
        }

        #region IDynamicViewModelCommandExtension

        /// <summary>
        /// Returns the icon to use for sub menu entries.
        /// </summary>
        /// <returns>Icon name.</returns>
        public string GetSubMenuIconName()
        {
            return "CreateElementWithForm";
        }

        /// <summary>
        /// Gets group name.
        /// </summary>
        public string GroupName
        {
            get
            {
                return "ConstructiveDynamicCommands";
            }
        }

        /// <summary>
        /// Priority.
        /// </summary>
        public long Weight
        {
            get
            {
                return 1L;
            }
        }

        /// <summary>
        /// Gets a value indicating whether supports contexmenu group sharing.
        /// </summary>
        public bool SupportSharedContextMenuGroup
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets context menu group key.
        /// </summary>
        public string ContextMenuGroupKey
        {
            get
            {
                return "DynamicFormGroup_CreateWithForm";
            }
        }

        /// <summary>
        /// Gets the list of view model types to which the extensions should be applied.
        /// </summary>
        /// Applicable for creation of a node diagram element (new connectedElement) only.
        /// Can be used to filter extensions based on the context.
        /// Used when several extensions target differents entity types in the same context.
        ///
        /// If the list is empty, the extension will be considered as applicable for all the view model types.
        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[0];
        }

        /// <summary>
        /// Gets a list of entity types that are not included in this dynamic command.
        ///
        /// Entity types relevant for this extension but not included in the black list will be included in this dynamic command.
        ///
        /// For interface entity types all entity types that implement the specified interface will be blacklisted.
        ///
        /// If the list is empty, the extension will be considered as applicable for all the entity types.
        /// </summary>
        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            // The default blacklist comes from the shared form constants; subclasses can override
            // it to change which types ShowDynamicCommands rejects.
            return Constants.FormBlacklistEntityTypes.EntitiesOrWrappers;
        }

        /// <summary>
        /// Gets a default command for extension.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="devianceEntityId">Deviance entityId.</param>
        /// <param name="formEntityId">Form entity id.</param>
        /// <param name="alternativeLocalization">Alternative Localization to use.</param>
        /// <returns>Default command.</returns>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId, string alternativeLocalization)
        {
            // Same validity and Form type checks as the other overload, but the caption comes from
            // the caller.
            if (!this.IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }

            if (formEntityId == null || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form")
            {
                return null;
            }

            var availableElemModel = new AvailableElementViewModel();
            // The element model is initialised with nulls and no stereotype hierarchy is passed,
            // so the command carries no element context or form id until OpenFormDialog writes the
            // form id when it runs.
            availableElemModel.Init(null, null);
            return this.InitDynamicCommand(contextViewModel, devianceEntityId, formEntityId, null, availableElemModel,
                alternativeLocalization);
        }

        /// <summary>
        /// Gets the execution context.
        /// </summary>
        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get
            {
                return DynamicViewModelCommandExecutionContext.Client;
            }
        }

        public virtual bool ShowInContextMenu
        {
            get
            {
                return true;
            }
        }

        public virtual bool ShowInExtendedContextMenuOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read by ShowDynamicCommands; overriding changes which deviance entities pass the access
        /// check.
        /// </summary>
        public virtual AccessKind ContextRequiredAccessKind
        {
            get
            {
                return AccessKind.Create;
            }
        }

        /// <summary>
        /// Passed with ContextRequiredAccessKind to HasAccessKind in ShowDynamicCommands.
        /// </summary>
        public virtual bool RequiresEqualityAccessKindCheck
        {
            get
            {
                return false;
            }
        }

        public bool IsCreateArtifact
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
