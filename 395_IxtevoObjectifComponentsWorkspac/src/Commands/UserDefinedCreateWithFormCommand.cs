/*
 * Create command tied to one user-defined form, keyed by form id, target entity type and
 * stereotype. When run it asks a service operation for a form dialog, using the artifact service
 * if the form's context type is Artifact and the generic form service otherwise, then sets owner,
 * context entity, save operation and read-only state on it. ShowView opens the result as a
 * floating document pane or a modal dialog and removes it from the view model factory afterwards
 * in every case. The command is visible only when its context view model's entity belongs to the
 * current session context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class UserDefinedCreateWithFormCommand : ProceedToNextViewCmd<ViewModel, ViewModel>, IUserDefinedProceedToNextViewCommand {

        /// <summary>
        /// A null FormName formats as empty, giving "CreateCommand"; "Order" gives
        /// "OrderCreateCommand".
        /// </summary>
        public string CommandName {
            get {
                return string.Format("{0}CreateCommand", FormName);
            }
        }

        public string FormName
        {
            get;
            set;
        }

        public EntityId FormId
        {
            get;
            set;
        }

        public string FormContextEntityOrWrapperType
        {
            get;
            set;
        }

        public EntityId FormContextStereoTypeId
        {
            get;
            set;
        }

        public EntityId DevianceContextEntityId
        {
            get;
            set;
        }

        public bool IsTopLevelCommandInContextMenu
        {
            get;
            set;
        }

        public string ContextMenuGroupName
        {
            get;
            set;
        }

        public long Weight
        {
            get;
            set;
        }

        public Byte[] Icon
        {
            get;
            set;
        }

        public object FallbackIcon {
            get;
            set;
        }

        public Dictionary<string, string> Localizations
        {
            get;
            set;
        }

        public string AvailableForEntityType
        {
            get;
            set;
        }

        public string AvailableForStereoType
        {
            get;
            set;
        }

        /// <summary>
        /// Set once by the constructor to a single entry.
        /// </summary>
        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds formId.ContextId as text, or null when the constructor got no form id.
        /// </summary>
        public string CommandContextId
        {
            get;
            private set;
        }

        public string DisplayNameFallback
        {
            get
            {
                return FormName;
            }
        }

        /// <summary>
        /// Joins the base name, form id, entity type and stereotype with '#'; parts "Cmd", "7",
        /// "T", "S" yield "Cmd#7#T#S", so each form, type and stereotype combination gets its own
        /// name.
        /// </summary>
        public override string Name {
            get {
                return string.Format("{0}#{1}#{2}#{3}", base.Name, this.FormId.Id, this.AvailableForEntityType, this.AvailableForStereoType);
            }
        }

        /// <summary>
        /// formContextStereoTypeId must not be null because its Id is read here.
        /// </summary>
        public UserDefinedCreateWithFormCommand(EntityId formId, string formContextEntityOrWrapperType, EntityId formContextStereoTypeId) 
            : base()
        {
            this.FormId = formId;
            this.FormContextEntityOrWrapperType = formContextEntityOrWrapperType;
            this.FormContextStereoTypeId = formContextStereoTypeId;
            // Default group; the public setter can change it later.
            this.ContextMenuGroupName = "ManipulativeCommands";
            CommandContextId = formId != null ? formId.ContextId.ToString() : null;

            InitCommandCreatingTypes(formContextEntityOrWrapperType, formContextStereoTypeId.Id);
        }

        private void InitCommandCreatingTypes(string creatingEntityTypeName, string creatingStereoTypeId){

            // The stereotype name comes from the workspace menu cache and is null when no
            // workspace menu exists.
            CommandCreatingTypes = new CommandCreatingTypesAttribute[] {
                new CommandCreatingTypesAttribute(creatingEntityTypeName, ApplicationService.WorkspaceMenu != null ? ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(creatingStereoTypeId) : null)
            };
        }

        public override ViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            ViewModel proceedViewModel;
            // Exact, case-sensitive match under the invariant culture against the Artifact entity
            // type name; any other type takes the generic element path.
            bool isArtifactCreate = FormContextEntityOrWrapperType.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", StringComparison.InvariantCulture);
            IFormDialogModel proceedFormDialogViewModel;

            if (isArtifactCreate) {
                // Artifact path: the query form model carries the form id and the context
                // stereotype into OpenFormDialogForCreateArtifact.
                var entityContextView = new QueryFormViewModel();
                entityContextView.Init(this.FormId, null);
                entityContextView.ContextStereoTypeId = this.FormContextStereoTypeId;
                proceedViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.ArtifactService", "OpenFormDialogForCreateArtifact",
                                        contextViewModel, this.DevianceContextEntityId, entityContextView, new List<ViewModel>(),
                                        false ,null);
            }
            else {
                // Element path: only the form id is passed, no stereotype.
                var entityContextView = new EntityContextWithTagViewModel();
                entityContextView.Init(this.FormId,null);

                proceedViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService", "OpenFormDialogForCreateElement",
                                        contextViewModel, this.DevianceContextEntityId, entityContextView, new List<ViewModel>(),
                                        false, null);
            }

            proceedFormDialogViewModel = proceedViewModel as IFormDialogModel;

            // Anything that is not an IFormDialogModel, null included, makes the method return
            // null.
            if (proceedFormDialogViewModel == null)
            {                
                return null;
            }

            // A WeakReference does not keep the context view model from being garbage collected.
            proceedFormDialogViewModel.OwnerViewModel = new WeakReference(contextViewModel);
            proceedFormDialogViewModel.ContextEntityId = this.DevianceContextEntityId;
            // Save is routed to the same service as the opening call, CreateArtifact or
            // CreateElement.
            if (isArtifactCreate) {
                proceedFormDialogViewModel.CustomSaveServiceId = "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.ArtifactService";
                proceedFormDialogViewModel.CustomSaveOperationId = "CreateArtifact";
            } else
            {
                proceedFormDialogViewModel.CustomSaveServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
                proceedFormDialogViewModel.CustomSaveOperationId = "CreateElement";
            }
            
            // Read-only when the context lacks create access or its entity is outside the current
            // session context.
            proceedFormDialogViewModel.IsReadOnly = !contextViewModel.HasCreateAccessKind || !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.EntityId);

            return proceedViewModel;
        }

        /// <summary>
        /// The finally block removes the view model from the factory after the pane or dialog call,
        /// also when that call throws.
        /// </summary>
        protected override void ShowView(ViewModel viewModelToShow)
        {
            try 
            {

                var proceedFormDialogViewModel = viewModelToShow as IFormDialogModel;
                if (proceedFormDialogViewModel.IsDocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, "Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind#DocumentPane");

                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow, null);
                }
            }                
            finally 
	        {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            }

        }

        /// <summary>
        /// The interface member forwards to the protected override, so both call paths behave
        /// alike.
        /// </summary>
        void IUserDefinedProceedToNextViewCommand.ShowView(ViewModel viewModelToShow)
        {
            this.ShowView(viewModelToShow);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // contextViewModel is checked for null before EntityId is read; short-circuiting keeps
            // that order.
            return base.IsVisible(contextViewModel) && contextViewModel != null && CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.EntityId);
        }
    }
}
