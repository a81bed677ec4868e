/*
 * Supplies "create artifact with form" context-menu commands and a drop rule for artifact tree
 * items. GetDynamicCommands filters the deviance entity ids through IsValidContext and
 * ShowDynamicCommands. It then asks the artifact service's QueryAvailableFormsForCreateArtifact
 * operation which forms apply, and builds one DynamicProceedToNextViewCmd per returned form. Each
 * command's execute delegate calls OpenFormDialog, which fetches a FormDialogModel and points its
 * save at the same service's CreateArtifact operation. Its show delegate calls ShowDialog, which
 * chooses a floating pane or a dialog from the form layout. Subclasses fix EntityType, and the "*"
 * subclass turns away the four types that have their own subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Extensions
{
    public abstract class OpenFormForCreateArtifactDynamicCommandExtensionBase : IGenericDynamicCreateWithFormConfigurableCommand
    {
        /// <summary>
        /// One service id serves three purposes: the forms query, opening the form dialog, and the
        /// custom save target set on the dialog model.
        /// </summary>
        private const string QueryFormsServiceId = "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.ArtifactService";
        private const string QueryFormsOperationId = "QueryAvailableFormsForCreateArtifact";

        /// <summary>
        /// Compared exactly with the deviance entity's type id; the value "*" instead accepts any
        /// type that ExtensionAcceptsContextType allows.
        /// </summary>
        public abstract string EntityType { get; }

        /// <summary>
        /// GetSubMenuName uses this caption when the menu is opened on an element other than the
        /// deviance entity.
        /// </summary>
        public abstract string DevianceSubMenuName { get; }

        /// <summary>
        /// The full runtime type name, so each subclass registers under a distinct name.
        /// </summary>
        public string Name
        {
            get { return GetType().FullName; }
        }

        public CommandExtensionKind CommandExtensionKind
        {
            get { return CommandExtensionKind.DynamicViewModelCommandExtension; }
        }

        public bool LoadSubItemsLazy
        {
            get { return true; }
        }

        public bool CreateSubMenu
        {
            get { return true; }
        }

        public string SubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }

        public int CommandPosition
        {
            get { return 1; }
        }

        /// <summary>
        /// Unlike SubMenuName, this returns the resource key itself, not localized text.
        /// </summary>
        public string NoLazySubItemsMessage
        {
            get { return "ArtifactDynamicMenuHeader_CreateArtifact_NoArtifacts"; }
        }

        /// <summary>
        /// Ids failing IsValidContext are dropped before the service call; if none remain, the
        /// result is an empty list and the service is not queried.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityIds)
        {
            var deviances = devianceEntityIds.Where(dei => IsValidContext(contextViewModel, dei)).ToList();
            if (!deviances.Any())
            {
                return new List<DynamicViewModelCommand>();
            }
            return InternallyGetDynamicCommands(contextViewModel, deviances);
        }

        /// <summary>
        /// Single-id form of the overload above; an invalid context yields an empty sequence
        /// without a service call.
        /// </summary>
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (!IsValidContext(contextViewModel, devianceEntityId))
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            return InternallyGetDynamicCommands(contextViewModel, new List<EntityId> { devianceEntityId });
        }

        /// <summary>
        /// Sends one QueryCurrentElementStateViewModel per id to the service. For example, two ids
        /// for which the service returns artifacts with 3 and 0 forms keep only the first artifact,
        /// which gives 3 commands.
        /// </summary>
        private IEnumerable<DynamicViewModelCommand> InternallyGetDynamicCommands(ViewModel contextViewModel, IList<EntityId> devianceEntityIds)
        {
            var emptyViewModels = new List<ViewModel>();
            var queryCurrentElementState = new List<QueryCurrentElementStateViewModel>();
            foreach (var entityId in devianceEntityIds)
            {
                var queryCurrentElementStateViewModel = new QueryCurrentElementStateViewModel();
                queryCurrentElementStateViewModel.Init(entityId);
                queryCurrentElementState.Add(queryCurrentElementStateViewModel);
            }

            var availableArtifactsViewModel = ViewModelService.ExecuteOperation(QueryFormsServiceId,
                QueryFormsOperationId,
                contextViewModel,
                queryCurrentElementState,
                emptyViewModels) as AvailableArtifactsViewModel;
            // The "as" cast also turns a result of any other type into null, and that case gives
            // an empty sequence.
            if (availableArtifactsViewModel == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            var availableForms = availableArtifactsViewModel.AvailableArtifacts.Where(aa => aa.AvailableForms.Count > 0).ToList();
            if (availableForms.Count == 0)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
            return BuildDynamicCommands(contextViewModel, availableForms);
        }

        /// <summary>
        /// The null check must come first, because ShowDynamicCommands reads
        /// contextViewModel.EntityId.
        /// </summary>
        public bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            return contextViewModel != null
                && ShowDynamicCommands(contextViewModel, devianceEntityId);
        }

        /// <summary>
        /// Loops over artifacts and then their forms, so the command count is the total number of
        /// forms. The deviance id comes from each artifact's ContextElementId, not from the ids
        /// passed to GetDynamicCommands.
        /// </summary>
        protected virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel,
            IList<AvailableArtifactViewModel> availableArtifacts)
        {
            IList<DynamicViewModelCommand> commands = new List<DynamicViewModelCommand>();
            foreach (var availableArtifact in availableArtifacts)
            {
                var devianceEntityId = availableArtifact.ContextElementId;
                foreach (var availableForm in availableArtifact.AvailableForms)
                {
                    var currentFormId = availableForm.FormId;
                    var contextStereoTypeId = availableForm.ContextStereoTypeId;
                    var command = InitDynamicCommand(contextViewModel,
                        devianceEntityId,
                        currentFormId,
                        availableForm.StereoTypeHierarchy,
                        contextStereoTypeId,
                        availableForm.FormName);
                    commands.Add(command);
                }
            }
            return commands;
        }

        /// <summary>
        /// Both delegates capture the context view model and ids from this call. The execute
        /// delegate ignores its own view model argument. The form's Id becomes the command id, and
        /// the extension itself is handed to the command.
        /// </summary>
        private DynamicProceedToNextViewCmd InitDynamicCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId currentFormId, string stereoTypeHierarchy,
            EntityId contextStereoTypeId, string commandCaption)
        {
            var execute = new Func<ViewModel, ViewModel>(
                viewModel =>
                    OpenFormDialog(contextViewModel, devianceEntityId, currentFormId, contextStereoTypeId));

            var showDialog = new Action<ViewModel>(viewModelToShow => ShowDialog(viewModelToShow, contextViewModel));

            return new DynamicProceedToNextViewCmd(
                currentFormId.Id,
                commandCaption,
                "CreateArtifactWithForm",
                execute,
                showDialog,
                devianceEntityId,
                stereoTypeHierarchy,
                this
            );
        }

        /// <summary>
        /// The wait cursor is reset in the finally block, so it is restored even when the service
        /// call or the cast throws.
        /// </summary>
        public virtual ViewModel OpenFormDialog(ViewModel contextViewModel, EntityId devianceEntityId,
            EntityId formId, EntityId contextStereoTypeId)
        {
            try
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                // The service receives the chosen form, the context stereotype and, through Init,
                // the deviance element.
                var validationParms = new ArtifactFormInfoViewModel
                {
                    FormId = formId,
                    ContextStereoTypeId = contextStereoTypeId
                };
                validationParms.Init(devianceEntityId);
                var viewModel = (FormDialogModel)ViewModelService.ExecuteOperation(
                    QueryFormsServiceId,
                    "OpenFormDialogForCreateArtifact",
                    contextViewModel,
                    validationParms,
                    new List<ViewModel>());

                // The owner is held through a WeakReference, so the dialog model alone does not
                // keep the context view model from being collected.
                viewModel.OwnerViewModel = new WeakReference(contextViewModel);
                viewModel.ContextEntityId = devianceEntityId;
                // Saving the form is routed to the CreateArtifact operation of the artifact
                // service instead of a default save.
                viewModel.CustomSaveServiceId = QueryFormsServiceId;
                viewModel.CustomSaveOperationId = "CreateArtifact";
                // The form is read-only without create access or when the context element is outside the current session context.
                viewModel.IsReadOnly = contextViewModel.HasCreateAccessKind == false
                    || !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.EntityId);
                return viewModel;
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
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

                var artifactViewModel = viewModelToShow as FormDialogModel;
                // Falls back to ModalDialog when the model is not a FormDialogModel or has no
                // layout.
                var formContainerType = artifactViewModel?.Layout != null ? artifactViewModel.Layout.ContainerType : FormLayoutContainerKind.ModalDialog;

                // Only DocumentPane opens as a floating pane; every other container kind goes to
                // the view service's ShowDialog with that kind.
                if (formContainerType == FormLayoutContainerKind.DocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, resourceKey: formContainerType);
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, null, contextViewModel, formContainerType);
                }
            }
            finally
            {
                // Runs whether showing succeeds or throws: the shown view model is taken out of
                // the factory before the cursor reset.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Runs checks in a fixed order and returns false at the first failure. An id of the exact
        /// EntityType passes. Under "*", an id passes when ExtensionAcceptsContextType allows its
        /// type.
        /// </summary>
        public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
            {
                return false;
            }
            // Forms cannot be presented without an active workspace context.
            if (WorkspaceService.GetActiveContext() == null || devianceEntityId == null)
            {
                return false;
            }
            // Only ids whose super type is IElement can get the create commands.
            if (devianceEntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
            {
                return false;
            }
            // A state offers the command only in its own context, not in the context menu of a different element.
            if (contextViewModel.EntityId != null && (contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IState" &&
                    devianceEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                return false;
            }
            // Uses the overridable required access kind (Create by default) and equality flag
            // (false by default).
            if (!devianceEntityId.HasAccessKind(ContextRequiredAccessKind, RequiresEqualityAccessKindCheck))
            {
                return false;
            }
            // Exclude graph edges.
            if (contextViewModel is GraphEdgeViewModel)
            {
                return false;
            }
            // Blacklisted entity types are excluded unless the context is a pattern view model.
            var patternType = "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel";
            // The pattern view model is matched by its full type-name string. For any other
            // context type, ids listed by GetBlacklistedEntityTypes are rejected.
            if (contextViewModel == null || contextViewModel.GetType().FullName != patternType)
            {
                if (GetBlacklistedEntityTypes().Contains(devianceEntityId.EntityTypeId))
                {
                    return false;
                }
            }

            if (devianceEntityId.EntityTypeId == EntityType)
            {
                return true;
            }
            // Example: for the generic extension, an Artifact id fails the exact match against
            // "*". ExtensionAcceptsContextType then returns false for it, so only the
            // Artifact-specific extension offers the command.
            if (EntityType == "*" && ExtensionAcceptsContextType(devianceEntityId.EntityTypeId))
            {
                return true;
            }
            return false;
        }

        public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            // Version is ignored when comparing, so a different version of the same element still
            // gets SubMenuName. In every subclass here both captions localize the same key.
            return contextViewModel.EntityId != null && contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId)
                ? SubMenuName
                : DevianceSubMenuName;
        }

        public string GetSubMenuIconName()
        {
            return "CreateArtifact";
        }

        public string GroupName
        {
            get { return "ConstructiveDynamicCommands"; }
        }

        public long Weight => 1;

        public bool SupportSharedContextMenuGroup
        {
            get { return true; }
        }

        public string ContextMenuGroupKey
        {
            get { return "DynamicFormGroup_CreateWithForm"; }
        }

        /// <summary>
        /// No context view model types are declared by default; subclasses may override.
        /// </summary>
        public virtual IList<string> GetContextViewModelTypes()
        {
            return new string[] { };
        }

        public virtual IList<string> GetBlacklistedEntityTypes()
        {
            // Defaults to the shared FormBlacklistEntityTypes.EntitiesOrWrappers list;
            // ShowDynamicCommands skips it for pattern contexts.
            return FormBlacklistEntityTypes.EntitiesOrWrappers;
        }

        /// <summary>
        /// Builds a command for one known form without querying available forms. Contexts that fail
        /// validation, and form ids that are null or not of type Form, give null. The caption is
        /// alternativeLocalization, and the stereotype hierarchy and context stereotype are null.
        /// </summary>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId, string alternativeLocalization)
        {
            if (!IsValidContext(contextViewModel, devianceEntityId)
                || formEntityId == null
                || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form")
            {
                return null;
            }
            var availableElementViewModel = new AvailableElementViewModel();
            availableElementViewModel.Init(null);
            var dynamicCommand = InitDynamicCommand(contextViewModel,
                devianceEntityId,
                formEntityId,
                null,
                null,
                alternativeLocalization);
            return dynamicCommand;
        }

        /// <summary>
        /// Same validation as the overload above. Here the caption is the Name of an
        /// AvailableFormViewModel set to string.Empty, and the hierarchy comes from that model
        /// after Init with the form id.
        /// </summary>
        public IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId)
        {
            if (!IsValidContext(contextViewModel, devianceEntityId)
                || formEntityId == null
                || formEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form")
            {
                return null;
            }
            var availableForm = new AvailableFormViewModel { Name = string.Empty };
            availableForm.Init(formEntityId);
            var devianceEntityIdVm = new AvailableElementViewModel();
            devianceEntityIdVm.Init(devianceEntityId);
            devianceEntityIdVm.ContextFormId = formEntityId;
            var dynamicCommand = InitDynamicCommand(contextViewModel,
                devianceEntityId,
                formEntityId,
                availableForm.StereoTypeHierarchy,
                null,
                availableForm.Name);
            return dynamicCommand;
        }

        public DynamicViewModelCommandExecutionContext ExecutionContext
        {
            get { return DynamicViewModelCommandExecutionContext.Entity; }
        }

        public virtual bool ShowInContextMenu
        {
            get { return true; }
        }

        public virtual bool ShowInExtendedContextMenuOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Access kind the deviance entity must hold, passed with RequiresEqualityAccessKindCheck
        /// to HasAccessKind in ShowDynamicCommands.
        /// </summary>
        public virtual Ixtevo.RiaFramework.RiaAccessScopes.AccessKind ContextRequiredAccessKind { get { return RiaFramework.RiaAccessScopes.AccessKind.Create; } }

        public virtual bool RequiresEqualityAccessKindCheck { get { return false; } }

        public bool IsCreateArtifact
        {
            get { return true; }
        }

        /// <summary>
        /// Consulted only when EntityType is "*"; the base accepts every type.
        /// </summary>
        protected virtual bool ExtensionAcceptsContextType(string entityType)
        {
            return true;
        }
    }

    /// <summary>
    /// This and the following subclasses differ only in the entity type they match; their deviance
    /// captions localize the same key.
    /// </summary>
    public class PackageOpenFormForCreateArtifactDynamicCommandExtensionBase : OpenFormForCreateArtifactDynamicCommandExtensionBase
    {
        public override string EntityType
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }
    }

    public class ArtifactOpenFormForCreateArtifactDynamicCommandExtension : OpenFormForCreateArtifactDynamicCommandExtensionBase
    {
        public override string EntityType
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }
    }

    public class PatternOpenFormForCreateArtifactDynamicCommandExtensionBase : OpenFormForCreateArtifactDynamicCommandExtensionBase
    {
        public override string EntityType
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }
    }

    public class BlockOpenFormForCreateArtifactDynamicCommandExtensionBase : OpenFormForCreateArtifactDynamicCommandExtensionBase
    {
        public override string EntityType
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }
    }

    /// <summary>
    /// Use this extension when the artifact tree area has to accept dropping on...
    /// </summary>
    public class ArtifactDroppableExtension : ViewModelDroppable<ArtifactTreeViewItemModel, ViewModel>
    {
         /// <summary>
         /// Requirements for a drop: the target has an entity id, and the dragged item has an owner
         /// and at least one owner stereotype. The target must expose a string StereoTypeHierarchy
         /// property whose value starts with one owner stereotype hierarchy. Example: owner "A/B"
         /// matches target "A/B/C". A move onto a different entity is then allowed and one onto the
         /// same entity is refused. A copy depends on create rights, and any other drop type is
         /// refused.
         /// </summary>
         public override bool IsDroppableOn(ArtifactTreeViewItemModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.EntityId == null
                || dragViewModel.OwnerEntityId == null
                || dragViewModel.OwnerStereoTypes == null
                || !dragViewModel.OwnerStereoTypes.Any())
            {
                return false;
            }

            // The property is looked up by reflection on the runtime type; a missing property, or
            // one not typed string, yields null and refuses the drop.
            System.Reflection.PropertyInfo stereoTypeProperty = targetViewModel.GetType().GetProperty("StereoTypeHierarchy", typeof(string));
            if (stereoTypeProperty == null)
            {
                return false;
            }

            string targetStereoTypeHierarchy = stereoTypeProperty.GetValue(targetViewModel, null) as string;
            if (String.IsNullOrEmpty(targetStereoTypeHierarchy))
            {
                return false;
            }

            bool isMatchesArtifactDropPolicy = dragViewModel
                .OwnerStereoTypes
                .Any(st => st.OwnerStereoTypeHierarchy != null && targetStereoTypeHierarchy.StartsWith(st.OwnerStereoTypeHierarchy));
            if (!isMatchesArtifactDropPolicy)
            {
                return false;
            }

            var isSameEntityConnectorDrop = targetViewModel.EntityId.EqualsIgnoreVersion(dragViewModel.OwnerEntityId);
            // The entity comparison ignores version, so a move onto another version of the owner
            // still counts as the same entity and is refused.
            if (dropType == DragDropType.Move && !isSameEntityConnectorDrop)
            {
                return true;
            }

            if (dropType != DragDropType.Copy)
            {
                return false;
            }

            // Rights are checked for the dragged entity's stereotype within its context id, with
            // null as the first argument.
            var hasRightsToCreate = DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(
                null,
                dragViewModel.EntityId.StereoTypeId,
                dragViewModel.EntityId.ContextId);
            return hasRightsToCreate;
        }

        /// <summary>
        /// Copy drops are permitted here, subject to the rights check in IsDroppableOn.
        /// </summary>
        public override bool IsCopyAllowed
        {
            get
            {
                return true;
            }
        }
    }

    public class GenericOpenFormForCreateArtifactDynamicCommandExtension : OpenFormForCreateArtifactDynamicCommandExtensionBase
    {
        public override string EntityType
        {
            get { return "*"; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize("ArtifactDynamicMenuHeader_CreateArtifact"); }
        }

        /// <summary>
        /// Rejects exactly the four types that have a dedicated subclass above, so the "*"
        /// extension covers only the remaining element types.
        /// </summary>
        protected override bool ExtensionAcceptsContextType(string entityType)
        {
            // Prevents redundant command display.
            if (entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
                || entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                || entityType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
                || entityType == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
            {
                return false;
            }
            return true;
        }
    }
}
