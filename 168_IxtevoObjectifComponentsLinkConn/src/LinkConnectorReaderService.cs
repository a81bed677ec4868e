using log4net;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using System.Windows;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.DefaultCommandAttributeExtension;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
	/// <summary>
	/// Static entry points that open shared artefact links in this client, bring its window forward
	/// and report instance details to other local instances.
	/// </summary>
	public class LinkConnectorReaderService
	{       
		private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		private const string OPERATION_ID = "QueryBrowserForGotoSemanticElement";

		/// <summary>
        /// Opens a product link created by a link connector (Productline Link)
        /// </summary>
        public static bool OpenProductlineLink(EntityId contextProjectOrOrganizationEntityId, EntityId referencedElementEntityId)
        {
            // The context project or organization must open first, because the referenced element
            // is resolved inside that workspace.
            if (!WorkspaceService.TryOpenContextWorkspace(contextProjectOrOrganizationEntityId, out ViewModel contextProjectViewModel, out string errorMessage))
            {
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    // Fallback text when the workspace service gives no message; the organization
                    // type id picks the organization wording, any other type the project wording.
                    errorMessage = contextProjectOrOrganizationEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
                        ? LocalizationService.Localize("ShareArtefact_Exceptions_OpenOrganizationFailed")
                        : LocalizationService.Localize("ShareArtefact_Exceptions_OpenProjectFailed");
                }
                ViewService.ShowErrorMessageBox(errorMessage, LocalizationService.Localize("LinkConnector_Caption_LinkConnector"));
                return false;
            }

            // in case link references a product we open the product window
            if (referencedElementEntityId != null)
            {
                // When this returns false with a message set, the message is shown and false is
                // returned; when it returns false without a message, the result is still true here,
                // so a cancelled element open does not fail the link.
                if (!TryOpenReferencedElementOrGotoDefinition(referencedElementEntityId, out string message))
                {
                    if (message != null)
                    {
                        ViewService.ShowErrorMessageBox(message, LocalizationService.Localize("LinkConnector_Caption_LinkConnector"));
                        return false;
                    }
                }
            }
            return true;
        }

        #region Private Methods

        /// <summary>
        /// Determines which Entity type ids should open directly instead of forcing the user to select a different command.
        /// </summary>
        private static List<string> EntityTypeIdsToOpenDirectly => new List<string>
        {
            // form-like editors with no other alternative commands besides default
            "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship",
            "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard",
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"
        };

        /// <summary>
        /// Picks the command that opens the element; may return null, in which case the caller
        /// falls back to go-to-definition.
        /// </summary>
        private static IViewModelCommand GetDefaultCommandForReferencedElement(OpenLinkAsDialogModel linkAsDialogModel)
        {
            switch (linkAsDialogModel.EntityId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage": // to distinguish default command for packages
                    // the default command is for packages is to open them in package management, therefore we hardcode it for now
                    IViewModelCommand command = CommandService.GetGenericViewModelCommands(linkAsDialogModel).FirstOrDefault(cmd => cmd.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands.PackageCommandsEditPackageCommand");
                    return command;

                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram":
                case "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram":
                case "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram":
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram":
                case "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram":
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram":
                    // Diagram types skip the form lookup and use the desktop default command
                    // directly.
                    return linkAsDialogModel.GetDefaultCommand(ClientKind.Client, true, true);

                default: // in the general case, we use the default form command
                    // Prefer the default form command and fall back to the general desktop default
                    // command only when no form command exists.
                    return linkAsDialogModel.GetDefaultFormCommandForEntityId(linkAsDialogModel.EntityId) ?? linkAsDialogModel.GetDefaultCommand(ClientKind.Client, true, true);
            }
        }

        private static bool ExecuteEditReviewCommentRshipCommand(OpenLinkAsDialogModel linkAsDialogModel, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                var cmd = new ReviewCommandsEditReviewCommentCommand();
                cmd.SetDevianceContextEntityId(linkAsDialogModel, linkAsDialogModel.EntityId);
                // Missing access returns false with errorMessage still null, so the caller shows
                // nothing.
                if (!linkAsDialogModel.EntityId.HasContextRequiredAccessKindToExecuteCommand(cmd))
                {
                    return false;
                }
                cmd.Execute(linkAsDialogModel, null);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // The raw exception text goes back through errorMessage, while the error provider
                // receives only a localized message.
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Exceptions_OpenLinkAsDialog_OpenFailed"), string.Empty));
                return false;
            }
            return true;
        }

        private static bool ExecuteDefaultCommand(IViewModelCommand defaultCommand, OpenLinkAsDialogModel linkAsDialogModel, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                defaultCommand.Execute(linkAsDialogModel, null);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Exceptions_OpenLinkAsDialog_OpenFailed"), string.Empty));
                return false;
            }
            return true;
        }

        private static bool ExecuteGotoDefinitionCommand(EntityId referencedElementEntityId, OpenLinkAsDialogModel linkAsDialogModel, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                // Go-to-definition needs list access on the element; without it a localized access
                // error is recorded and false is returned.
                if (!referencedElementEntityId.HasListAccessKind())
                {
                    ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Exceptions_OpenLinkAsDialog_GoToDefinitionFailed"), LocalizationService.Localize("InsufficientAccessRightsException")));
                    return false;
                }

                // performance: special case for Activity which can use the WorkingSetNodes as resulting enumerable, fetches the faster because the ActivityNumber is virtual on Activity)
                if (referencedElementEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    GotoDefinitionService.GoToActivityDefinition(linkAsDialogModel, referencedElementEntityId, Enumerable.Empty<ViewModel>(), false);
                }
                else
                {
                    // according to same special cases as GoToDefinitionAction.PerformAction -> QueryBrowserService.QueryBrowserForGotoSemanticElement
                    // we use the ModelService and OperationId to always query with these settings
                    
                    GotoDefinitionService.GotoDefinition(linkAsDialogModel, referencedElementEntityId, MODEL_SERVICE_ID, OPERATION_ID, Enumerable.Empty<ViewModel>(), false, null, false, true);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Exceptions_OpenLinkAsDialog_GoToDefinitionFailed"), string.Empty));
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
		/// Opens a referenced element from an artefact link (either our linkable or diagram link), depending on the Entity type id of the referenced element
		/// it will open the corresponding form (and optionally diagram) or the more generic 'gotodefinition'
		/// </summary>
		public static bool TryOpenReferencedElementOrGotoDefinition(EntityId referencedElementEntityId, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                var vm = QueryViewModel<OpenLinkAsDialogModel>(referencedElementEntityId);
                // ReviewCommentRship should be opened directly since the form can't be opened properly by gotodefinition.
                // It uses navigation to be able to open parent element's form. That fails due to IPE of type ReviewCommentRship is not supported by the browser service   
                if (vm.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ReviewCommentRship")
                {
                    return ExecuteEditReviewCommentRshipCommand(vm, out errorMessage);
                }

                var defaultCommand = GetDefaultCommandForReferencedElement(vm);
                if (defaultCommand != null)
                {
                    // the host can be Product Line or Object Manager with different rights on a linkable artefact in a review/deviance context,
                    // therefore we recheck if the host reading link file simulating the form has the right to perform the action (like regular form)
                    if (!vm.EntityId.HasContextRequiredAccessKindToExecuteCommand(defaultCommand))
                    {
                        defaultCommand = null;
                    }
                }
                if (defaultCommand == null)
                {
                    return ExecuteGotoDefinitionCommand(vm.EntityId, vm, out errorMessage);
                }

                //  to avoid regular form editors to open in dialogs (double popup), exclude elements types
                if (vm.IsDiagramLink || EntityTypeIdsToOpenDirectly.Contains(vm.EntityId.EntityTypeId))
                {
                    return ExecuteDefaultCommand(defaultCommand, vm, out errorMessage);
                }

                if (!ViewService.ShowDialog(vm))
                {
                    return false; // cancelled by user
                }

                // The dialog lets the user choose go-to-definition instead of the default command.
                if (vm.OpenAsGoToDefinitionElement)
                {
                    return ExecuteGotoDefinitionCommand(vm.EntityId, vm, out errorMessage);
                }

                return ExecuteDefaultCommand(defaultCommand, vm, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.Localize("ShareArtefact_Exceptions_OpenLinkAsDialog_OpenReferencedFailed"), string.Empty));
                return false;
            }
        }

        /// <summary>
        /// Returns false instead of throwing, for example when there is no main window yet.
        /// </summary>
        public static bool TryActivateClientWindow()
        {
            try
            {
                Window clientWindow = System.Windows.Application.Current.MainWindow;

                if (!clientWindow.IsVisible)
                    clientWindow.Show();

                if (clientWindow.WindowState == WindowState.Minimized)
                    clientWindow.WindowState = WindowState.Normal;

                clientWindow.Activate();

                // Setting Topmost on and off again raises the window above other applications
                // without leaving it pinned on top.
                clientWindow.Topmost = true;
                clientWindow.Topmost = false;

                clientWindow.Focus();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// All three outputs are null whenever false is returned.
        /// </summary>
        public static bool TryGetInstanceInfo(out string endpointBaseAdress, out string contextName, out string productName)
        {
            endpointBaseAdress = null;
            contextName = null;
            productName = null;

            try
            {
                if (ApplicationService.Instance.Application == null)
                {
                    return false;
                }

                productName = ApplicationService.Instance.Application.ApplicationTitle;

                // get current organization
                endpointBaseAdress = ApplicationService.Instance.Application.ConnectedEndpointBaseAddress;
                var adress = endpointBaseAdress;
                if (!string.IsNullOrEmpty(adress))
                {
                    // The context name is the last path segment of the endpoint address; with no
                    // slash it stays null.
                    var idx = adress.LastIndexOf('/');
                    if (idx != -1)
                    {
                        var currentOrganizationName = adress.Substring(idx + 1);
                        contextName = currentOrganizationName;
                    }
                }

                if (WorkspaceService.GetActiveOrganization() != null)
                {
                    var organizationName = WorkspaceService.GetActiveOrganization().TryGetName();
                    // When contextName is still null, the appended text begins with " - ".
                    contextName += $" - {organizationName}";
                }
                else if (WorkspaceService.GetActiveProject() != null)
                {
                    var projectName = WorkspaceService.GetActiveProject().TryGetName();
                    contextName += $" - {projectName}";
                }
                return true;
            }
            catch
            {
                endpointBaseAdress = null;
                contextName = null;
                productName = null;
                return false;
            }
        }
    }
}
