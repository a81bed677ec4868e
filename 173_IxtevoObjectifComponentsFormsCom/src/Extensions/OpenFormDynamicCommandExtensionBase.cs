using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    /// <summary>
    /// Base class for commands that (only) open the form editor.
    /// </summary>
    public abstract class OpenFormDynamicCommandExtensionBase : IGenericDynamicEditWithFormCommand
    {
        #region member

        private const string QueryFormsServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
        private const string QueryAvailableFormsForEditId = "QueryAvailableFormsForEdit";
        private const string QueryDefaultFormForEditOperationId = "QueryDefaultFormForEdit";

        #endregion //member

        #region interface

        /// <summary>
        /// Returns the name of the command definition.
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Returns the value, indicating at which <see cref="CommandExtensionKind"/> to connect the command. It depends
        /// on the design decisions of the client application.
        /// <para></para>
        /// Use either of these:
        /// <para></para>
        /// <see cref="CommandExtensionKind.ContextMenu"/>,
        /// <para></para>
        /// <see cref="CommandExtensionKind.ToolBar"/>,
        /// <para></para>
        /// <see cref="CommandExtensionKind.ToolStripMenu"/>,
        /// <para></para>
        /// </summary>
        public CommandExtensionKind CommandExtensionKind
        {
            // Fixed to the tool strip menu for every derived command.
            get { return CommandExtensionKind.ToolStripMenu; }
        }

        public bool LoadSubItemsLazy
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the value, indicating if multiple commands should be put in a
        /// sub menu. It depends on the design decisions of the client application.
        /// <para></para>
        /// <see cref="CreateSubMenu"/>
        /// </summary>
        public bool CreateSubMenu
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the name of the sub menu.
        /// It depends on the entity type and/or super type which sub menu name should
        /// be used.
        /// <para></para>
        /// <see cref="CreateSubMenu"/>
        /// <seealso cref="GetSubMenuName(ViewModel, EntityId)"/>
        /// </summary>
        public string SubMenuName
        {
            get { return LocalizationService.Localize("DynamicMenuHeader_OpenForm"); }
        }

        /// <summary>
        /// Returns the value, indicating the position of the command within the target
        /// menu structure.
        /// </summary>
        public int CommandPosition
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns the message id, that should be generated at least if the current lazy
        /// request does not result in any sub items of the current parent command.
        /// </summary>
        public string NoLazySubItemsMessage
        {
            get { return "DynamicCommand_Message_OpenFormNoForms"; }
        }

        /// <summary>
        /// Returns a collection of dynamic commands derived from the passed context
        /// view model.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(
            ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // Entity ids failing the context check are dropped before querying, so the service is
            // called only when at least one id qualifies.
            List<EntityId> validEntityIds =
                devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();

            if (!validEntityIds.Any())
                return new List<DynamicViewModelCommand>();

            return InternallyGetDynamicCommands(contextViewModel, validEntityIds);
        }

        /// <summary>
        /// Returns a collection of dynamic commands derived from the passed context
        /// view model.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)

        {
            if (!IsValidContext(contextViewModel, devianceEntityId))
                return new List<DynamicViewModelCommand>();

            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> {devianceEntityId});
        }


        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(
            ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            // One query model per entity id, so the service answers all elements in a single call.
            IList<QueryCurrentElementStateViewModel> modelsForQuery =
                new List<QueryCurrentElementStateViewModel>();

            foreach (EntityId devianceEntityId in devianceEntityIds)
            {
                modelsForQuery.Add(InitModelForQuery(contextViewModel, devianceEntityId));
            }

            var emptyArgs = new List<ViewModel>();

            // A result of another type becomes null through the cast and ends in an empty command
            // list.
            var wrapper = ViewModelService.ExecuteOperation(
                   QueryFormsServiceId, 
                   QueryAvailableFormsForEditId, 
                   contextViewModel, 
                   modelsForQuery, 
                   emptyArgs) as AvailableElementsViewModel;

            // Elements with no forms are removed so no empty submenu entries are built; an empty
            // list here yields no commands.
            var availableElements = wrapper?.AvailableElements.Where(i => i.AvailableForms.Count > 0).ToList();

            if (availableElements == null || !availableElements.Any())
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            return BuildDynamicCommands(contextViewModel, availableElements);
        }

        /// <summary>
        /// This is used for double click.
        /// Do not create a submenu, but only create the default command.
        /// </summary>
        /// <param name="contextViewModel">the view model that initiated the menu request</param>
        /// <param name="devianceEntityId">The design time entity id to which the generated commands apply.</param>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Double-click path: only the service's default form is used, and null means no
            // command is offered.
            if (!IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }

            var modelQuery = InitModelForQuery(contextViewModel, devianceEntityId);
            var emptyArgs = new List<ViewModel>();

            var defaultForm = ViewModelService.ExecuteOperation(
                    QueryFormsServiceId, 
                    QueryDefaultFormForEditOperationId, 
                    contextViewModel, 
                    devianceEntityId, 
                    modelQuery,
                    emptyArgs) as AvailableFormViewModel;
            if (defaultForm != null)
            {
                return InitDynamicCommand(contextViewModel, devianceEntityId, defaultForm);
            }

            return null;
        }

        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId)
        {
            if (!IsValidContext(contextViewModel, devianceEntityId))
            {
                return null;
            }

            // Only an id of the form entity type is accepted; anything else, including null, gives
            // no command.
            if (formEntityId == null || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form")
            {
                return null;
            }

            // Name is empty, so the command's id built from it is empty too; the form is
            // identified only by its entity id.
            var formViewModel = new AvailableFormViewModel { Name = string.Empty };
            formViewModel.Init(formEntityId, null);

            return InitDynamicCommand(contextViewModel, devianceEntityId, formViewModel);
        }

        private static QueryCurrentElementStateViewModel InitModelForQuery(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // The parent's entity id goes along with the query; without a parent view model it
            // stays null.
            var modelForQuery = new QueryCurrentElementStateViewModel
            {
                ParentViewEntityId = contextViewModel.ParentViewModel != null
                        ? contextViewModel.ParentViewModel.EntityId
                        : null
            };

            modelForQuery.Init(devianceEntityId, null);
            return modelForQuery;
        }

        public virtual bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(
            ViewModel contextViewModel, IEnumerable<AvailableElementViewModel> availableElements)
        {
            IList<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();
            foreach (var element in availableElements)
            {
                foreach (var form in element.AvailableForms)
                {
                    commands.Add(InitDynamicCommand(contextViewModel, element.ContextElementId, form));
                }
            }

            return commands;
        }

        /// <summary>
        /// The form's name doubles as the command id; the lambdas capture the context and form so
        /// the dialog is queried only when the command runs.
        /// </summary>
        private DynamicProceedToNextViewCmd InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId,
                                                                      AvailableFormViewModel form)
        {
            string id = form.Name;
            Func<ViewModel, ViewModel> queryNextView = viewModel => QueryFormDialog(contextViewModel, devianceEntityId, form);
            Action<ViewModel> toShowView = viewModelToShow => ShowDialog(viewModelToShow, contextViewModel);
            return new DynamicProceedToNextViewCmd(
                form.EntityId.Id, id, "OpenWithForm", queryNextView, toShowView, devianceEntityId, form.StereoTypeHierarchy, this);
        }

        public virtual ViewModel QueryFormDialog(ViewModel contextViewModel, EntityId devianceEntityId, ViewModel formModel)
        {
            try
            {
                // The wait cursor is reset in the finally block, so an exception from the service
                // cannot leave it set.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, null);
                // An entity already open in a dialog is not opened again; a message view model is
                // returned instead and shown by ShowDialog.
                if (DialogContextCache.ContainsDialogContext(devianceEntityId))
                {
                    // For the moment there is no chance to open the same entity twice -> Show message and return
                    var message = new RevisionOpenedMessageViewModel
                    {
                        Title = LocalizationService.Localize("_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningCaption"),
                        Message = LocalizationService.Localize("_MESSAGE_|ShowEntityWithDialogOrForm_AlreadyOpenedForEntity_WarningMessage")
                    };                    
                    message.InitNew();
                    return message;
                }
                // The direct cast throws if the service returns another type; the finally block
                // still resets the cursor.
                FormDialogModel result = (FormDialogModel)ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService",
                    "QueryDialog",
                    contextViewModel, devianceEntityId, formModel, new List<ViewModel>());

                // Without write access the form still opens, but read-only, and a warning is
                // logged.
                bool hasWriteAccess = devianceEntityId.HasWriteAccessKind();
                result.OwnerViewModel = new WeakReference(contextViewModel);
                result.CustomEditServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
                result.CustomEditOperationId = "QueryProperties";
                result.IsReadOnly = !hasWriteAccess;

                if (!hasWriteAccess)
                {
                    string entityName = string.Empty;
                    // The entity name is only looked up when the command targets the context
                    // entity itself; it is read by reflection from a Name property if one exists.
                    if (devianceEntityId.Id == contextViewModel.EntityId?.Id)
                    {
                        var nameProperty = contextViewModel.GetType().GetProperty("Name");
                        if (nameProperty != null)
                        {
                            entityName = nameProperty.GetValue(contextViewModel, null) as string;
                            if (!string.IsNullOrEmpty(entityName))
                            {
                                // Quoted with a trailing space to fit the "{0}was" slot in the log
                                // message; an empty name leaves the message readable.
                                entityName = "'" + entityName + "' ";
                            }
                        }
                    }
                    OutputProvider.Instance.LogWarning("The element {0}was opened with the form '{1}' but the user had insufficient access rights to edit. The form was opened read-only.",
                        entityName,
                        result.Name);
                }

                return result;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public virtual void ShowDialog(ViewModel viewModelToShow, ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, null);
                
                // Handle case, that something anyways went wrong and the current entity can not be edit with form editor.
                RevisionOpenedMessageViewModel messageViewModel = viewModelToShow as RevisionOpenedMessageViewModel;
                // A message view model from QueryFormDialog is shown as a message box instead of a
                // dialog.
                if (messageViewModel != null)
                {
                    ViewModelService.ViewService.ShowMessageBox(messageViewModel.Message, messageViewModel.Title, contextViewModel);
                    return;
                }
                var formDialogModel = viewModelToShow as FormDialogModel;
                // Without a dialog model or layout the container kind falls back to a dialog.
                var layoutContainerType = formDialogModel != null && formDialogModel.Layout != null ? formDialogModel.Layout.ContainerType : FormsCommon.Enums.FormLayoutContainerKind.ModalDialog;
                if(layoutContainerType == FormsCommon.Enums.FormLayoutContainerKind.DocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, layoutContainerType);
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, null, contextViewModel, layoutContainerType);
                }
                    
            }
            finally
            {
                // Runs on every path, including the message-box return, so the shown view model is
                // always removed from the factory.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// This function returns <c>true</c> if the dynamic commands shall be shown for the given entity id, <c>false</c> else.
        /// </summary>
        /// <param name="contextViewModel">the view model that initiated the menu request</param>
        /// <param name="devianceEntityId">The design time entity id to which the generated commands apply.</param>
        /// <returns>
        /// Flag to indicate the commands shall be shown.
        /// </returns>
        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // The checks run cheapest first; any one failing hides the commands.
            if (devianceEntityId == null)
            {
                return false;
            }

            // Do not show command if the context view model represents a concrete entity but the dynamic command was requested on behalf of an IState entity.
            if (contextViewModel.EntityId != null &&
                (contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IState" &&
                 devianceEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                return false;
            }

            // Verify access. (You need write access if you wish to edit and read access if you wish to only view content)
            if (!devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck))
                return false;

            // We only want to open entities with a form, so every entity must be an IElement
            if (devianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                return false;
            }

            // Return false for blacklisted entity types, since they are edited in another way.
            if (GetBlacklistedEntityTypes().Contains(devianceEntityId.EntityTypeId))
            {
                return false;
            }

            // "*" accepts every entity type that passed the checks above.
            return EntityType == "*" ||
                   devianceEntityId.EntityTypeId == EntityType;
        }

        public abstract string EntityType { get; }

        /// <summary>
        /// This function returns the name of the (sub) menu created for this extension.
        /// </summary>
        /// <param name="contextViewModel">the view model that initiated the menu request</param>
        /// <param name="devianceEntityId">The design time entity id to which the generated commands apply.</param>
        /// <returns>
        /// Name of the (sub) menu.
        /// </returns>
        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Because SupportSharedContextMenuGroup is always true, the deviance name is always
            // used. Example: type id "A.B.Form" fills the format with "Form".
            if (contextViewModel.EntityId == null ||
                !contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId) ||
                SupportSharedContextMenuGroup)
            {
                return string.Format(
                    DevianceSubMenuName,
                    devianceEntityId.EntityTypeId.Split('.').Last());
            }
            else
            {
                return SubMenuName;
            }
        }

        public virtual string DevianceSubMenuName =>
            LocalizationService.Localize("DynamicMenuHeader_OpenFormDeviance");

        /// <summary>
        /// This function returns the icon name for (sub) menu created for this extension.
        /// </summary>
        /// <returns>
        /// Name of the icon in the themes used in the application.
        /// </returns>
        public string GetSubMenuIconName()
        {
            return "OpenForm";
        }

        /// <summary>
        /// Returns the value of the group, this command is assigned to.
        /// Commands of the same group will appear together in context menus.
        /// Each group is started by a separator.
        /// <para></para>
        /// <see cref="SupportSharedContextMenuGroup"/>
        /// <para></para>
        /// <seealso cref="ContextMenuGroupKey"/>
        /// </summary>
        public string GroupName
        {
            get { return "ManipulativeCommands"; }
        }

        /// <summary>
        /// Returns the value of the weight of the command.
        /// The weight is used to sort commands within the provided
        /// context menu group.
        /// </summary>
        public long Weight
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Returns the value, to indicate that this command supports shared context
        /// menu groups.
        /// </summary>
        public bool SupportSharedContextMenuGroup
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the value to identify the context menu group to which the
        /// command belongs.
        /// </summary>
        public string ContextMenuGroupKey
        {
            get { return "DynamicFormGroup_EditWithForm"; }
        }

        public virtual IList<string> GetContextViewModelTypes()
        {
            // Empty by default, so no context view model types are listed unless a subclass
            // overrides this.
            return new string[] { };
        }

        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            return Constants.FormBlacklistEntityTypes.EntitiesOrWrappers;
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Entity;

        public virtual bool ShowInContextMenu => true;

        /// <summary>
        /// This function returns <c>true</c> if the command should only be shown in extended context menus, <c>false</c> else.
        /// This can be configured by the client if necessary.
        /// </summary>
        public virtual bool ShowInExtendedContextMenuOnly => true;

        public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read | AccessKind.Write;
        public virtual bool RequiresEqualityAccessKindCheck => false;

        #endregion //interface
    }
}
