/*
 * Adds a project to a value stream in the create-value-streams dialog by showing a create-project
 * dialog. Execute shows a wait cursor while QueryViewModelToProceed builds or reuses the dialog
 * model, then shows it. A confirmed dialog is stored on the value-stream view model, and the next
 * run returns that stored model instead of asking the service again. CanExecute offers the command
 * only to database or organization admins, and only while the value stream has no saved project.
 */
using ContextMenuConfiguration = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(300)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
   public class CreateValueStreamsDialogValueStreamViewCreateProjectCommand :
      ProceedToNextViewCmd<CreateValueStreamsDialogValueStreamViewModel, CreateValueStreamsDialogCreateProjectDialogModel>
   {
      public override void Execute(CreateValueStreamsDialogValueStreamViewModel contextViewModel, object contextView)
      {
         ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateProjectViewModel));

         CreateValueStreamsDialogCreateProjectDialogModel viewModelToProceed;
         try
         {
            // The cursor is reset in the finally block, so a failure while building the dialog
            // does not leave the wait cursor in place.
            viewModelToProceed = QueryViewModelToProceed(contextViewModel);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
         // If the create-project service returned nothing or refused creation, viewModelToProceed
         // is null here and no dialog is shown.
         if (viewModelToProceed != null)
         {
            ShowView(contextViewModel, viewModelToProceed, contextView);
         }
      }

      public override CreateValueStreamsDialogCreateProjectDialogModel QueryViewModelToProceed(CreateValueStreamsDialogValueStreamViewModel contextViewModel)
      {
         if (contextViewModel.CreateProjectDialog != null)
         {
            // A stored dialog is reused as it is, and only its placeholder flag is switched off so
            // it opens for real editing.
            contextViewModel.CreateProjectDialog.CreateProjectView.IsEditPlaceholder = false;
            return contextViewModel.CreateProjectDialog;
         }

         CreateValueStreamsDialogCreateProjectDialogModel createProjectDialog = new CreateValueStreamsDialogCreateProjectDialogModel();
         // A new dialog model starts empty, and its CreateProjectView is filled in below from the
         // service result.
         createProjectDialog.InitNew(null);

         // The service operation receives the value-stream view model both as context and as the
         // only input. The 'as' cast turns a result of any other type into null.
         CreateProjectViewModel createProjectViewModel = ViewModelService.ExecuteOperation(
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService",
            "GetCreateProjectDialog",
            contextViewModel,
            new List<ViewModel> { contextViewModel },
            System.Linq.Enumerable.Empty<ViewModel>()) as CreateProjectViewModel;

         // Null comes back when the service gives no usable model or AssertCanCreateProject fails,
         // and Execute then shows no dialog.
         if (createProjectViewModel == null || !createProjectViewModel.AssertCanCreateProject(true, true))
         {
            return null;
         }

         CreateProjectOrOrganizationDialogExtension.PreselectAndExpandOrganization(createProjectViewModel.Organizations, createProjectViewModel.SelectedOrganizationId);
         // The new project takes the value stream's name as its default, and creating it as a
         // template is turned off.
         createProjectViewModel.Name = contextViewModel.Name;
         createProjectViewModel.AllowCreateAsTemplate = false;
         createProjectDialog.CreateProjectView = createProjectViewModel;

         return createProjectDialog;
      }

      /// <summary>
      /// If the given id is found anywhere in the organization tree, that organization is selected
      /// and its template flag is copied. Otherwise the first top-level organization is selected. A
      /// null or empty list leaves everything unchanged.
      /// </summary>
      private void PreselectOrganization(CreateProjectViewModel createProjectViewModel, EntityId organizationId)
      {
         if (createProjectViewModel.Organizations != null && createProjectViewModel.Organizations.Count > 0)
         {
            OrganizationViewModel selectedOrganization = FindOrganization(createProjectViewModel.Organizations, organizationId);
            if (selectedOrganization != null)
            {
               selectedOrganization.IsSelected = true;
               createProjectViewModel.CreateAsTemplate = selectedOrganization.IsTemplate;
            }
            else
            {
               createProjectViewModel.Organizations[0].IsSelected = true;
               createProjectViewModel.CreateAsTemplate = createProjectViewModel.Organizations[0].IsTemplate;
            }
         }
      }

      /// <summary>
      /// Searches depth-first and returns the first match or null. Each organization is checked
      /// before its children, and its children before its next sibling. For a tree A (child A1) and
      /// B, a search for B visits A, then A1, then B.
      /// </summary>
      private OrganizationViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations, EntityId organizationId)
      {
         foreach (OrganizationViewModel organization in organizations)
         {
            if (organization.EntityId.Equals(organizationId))
            {
               return organization;
            }

            var result = FindOrganization(organization.ChildOrganizations, organizationId);
            if (result != null)
            {
               return result;
            }
         }

         return null;
      }

      protected override void ShowView(CreateValueStreamsDialogCreateProjectDialogModel viewModelToShow)
      {
         // This override has no calling context, so it passes null for both the context view model
         // and the view.
         ShowView(null, viewModelToShow, null);
      }

      protected virtual void ShowView(CreateValueStreamsDialogValueStreamViewModel contextViewModel, CreateValueStreamsDialogCreateProjectDialogModel viewModelToShow, object contextView)
      {
         // Only a confirmed dialog is kept on the value stream. A cancelled dialog is discarded,
         // so the next run builds a fresh one.
         if (ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView, contextViewModel))
         {
            contextViewModel.CreateProjectDialog = viewModelToShow;
         }
      }

      public override bool CanExecute(CreateValueStreamsDialogValueStreamViewModel contextViewModel)
      {
         if (!base.CanExecute(contextViewModel))
         {
            return false;
         }

         if (ApplicationService.Instance == null || !ApplicationService.IsActiveUserDatabaseOrOrgAdmin)
         {
            return false;
         }

         // A project that exists but has a null EntityId still counts as absent. The create
         // permission is checked for the type named in CommandCreatingTypes.
         return (contextViewModel.ValueStreamProject == null || contextViewModel.ValueStreamProject.EntityId == null)
            && ContextMenuConfiguration.ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute.GetFromObject(this));
      }
   }
}
