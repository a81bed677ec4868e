/*
 * Edit counterpart of the create-with-form command, keyed by form id alone. It asks the form
 * dialog service's QueryDialog operation for a dialog, sets its owner and routes editing to
 * QueryProperties, decides read-only state from write access, element access kind and session
 * context, and logs a warning when the user lacks write access. ShowView opens the dialog as a
 * floating document pane or a modal dialog and always removes it from the view model factory
 * afterwards.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserDefinedEditWithFormCommand : ProceedToNextViewCmd<ViewModel, ViewModel>, IUserDefinedProceedToNextViewCommand {

        /// <summary>
        /// "Order" gives "OrderEditCommand"; a null FormName gives "EditCommand".
        /// </summary>
        public string CommandName {
            get {                
                return string.Format("{0}EditCommand", FormName);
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

        public byte[] Icon {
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

        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes
        {
            get;
			 private set;
		}

        /// <summary>
        /// formId.ContextId as text, null when no form id was passed.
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
        /// Base name and form id joined by '#', so "Cmd" and 7 give "Cmd#7".
        /// </summary>
        public override string Name {
            get {
                return string.Format("{0}#{1}", base.Name, this.FormId.Id);
            }
        }

        public UserDefinedEditWithFormCommand(EntityId formId) 
            : base()
        {
            this.FormId = formId;            
            // Same default group as the create command; the setter can override it.
            this.ContextMenuGroupName = "ManipulativeCommands";
            CommandContextId = formId != null ? formId.ContextId.ToString() : null;
        }

        public override ViewModel QueryViewModelToProceed(ViewModel contextViewModel) {
            // The entity context carries only the form id into QueryDialog.
            var entityContextView = new EntityContextViewModel();
            entityContextView.Init(this.FormId, null);

            var proceedViewModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService", "QueryDialog", 
                                    contextViewModel, this.DevianceContextEntityId, entityContextView, new List<ViewModel>()
                                    , false, null);

            var proceedFormDialogViewModel = proceedViewModel as IFormDialogModel;

            // Null or non-IFormDialogModel results return null.
            if (proceedFormDialogViewModel == null)
            {                
                return null;
            }

            // Weak reference, so the dialog does not keep the context view model alive.
            proceedFormDialogViewModel.OwnerViewModel = new WeakReference(contextViewModel);

            // Edits use the form dialog service's QueryProperties operation.
            proceedFormDialogViewModel.CustomEditServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
            proceedFormDialogViewModel.CustomEditOperationId = "QueryProperties";

            // Without write access and with an ElementAccessKind other than NotDefined, for
            // example Read, the dialog is read-only; NotDefined leaves that clause false. The
            // session check uses the dialog's ContextEntityId, which this method does not set.
            proceedFormDialogViewModel.IsReadOnly = (!contextViewModel.HasWriteAccessKind && contextViewModel.EntityId.ElementAccessKind != AccessKind.NotDefined) 
                || !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(proceedFormDialogViewModel.ContextEntityId);

            // Logged whenever write access is missing, independent of the element access kind and
            // session checks above.
            if (!contextViewModel.HasWriteAccessKind)
            {
                // Reflection reads a public Name property if the runtime type has one; a missing
                // property or a non-string value gives null.
                PropertyInfo pi = contextViewModel.GetType().GetProperty("Name");
                string elementName = pi != null ? pi.GetValue(contextViewModel, null) as string : null;
                OutputProvider.Instance.LogWarning("The element '{0}' was opened with the form '{1}' but the user had insufficient access rights to edit. The form was opened read-only.", elementName, proceedFormDialogViewModel.Name);                
            }

            return proceedViewModel;
        }

        /// <summary>
        /// The factory entry is removed in finally, after the pane or dialog call returns or
        /// throws.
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
        /// Forwards the interface call to the protected override.
        /// </summary>
        void IUserDefinedProceedToNextViewCommand.ShowView(ViewModel viewModelToShow)
        {
            this.ShowView(viewModelToShow);
        }       
    }
}
