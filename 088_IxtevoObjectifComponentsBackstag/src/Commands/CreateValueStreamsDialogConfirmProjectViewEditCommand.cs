/*
 * Reopens the create-project dialog held by a confirm-project view and copies that dialog's values
 * back onto the confirm view. QueryDialog hands the base command the dialog instance the confirm
 * view already holds, so earlier input is still in it. UpdateDialogModel then mirrors the dialog's
 * fields onto the confirm view. CanExecute keeps the command disabled until a dialog is attached.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Allows the user to update input that they made on the previous screen.
    /// This will open up the Create Project dialog with the previously inputed values.
    /// </summary>
    [DefaultCommand]
    [CommandPosition(700)]
    public class CreateValueStreamsDialogConfirmProjectViewEditCommand : UpdateViewWithDialogCmd<CreateValueStreamsDialogConfirmProjectViewModel, CreateValueStreamsDialogCreateProjectDialogModel>
    {
        /// <inheritdoc/>
        public override CreateValueStreamsDialogCreateProjectDialogModel QueryDialog(CreateValueStreamsDialogConfirmProjectViewModel contextViewModel)
        {
            // The existing dialog is returned rather than a new one being built, and the
            // placeholder flag on its view is cleared first.
            contextViewModel.CreateProjectDialog.CreateProjectView.IsEditPlaceholder = false;
            return contextViewModel.CreateProjectDialog;
        }

        /// <inheritdoc/>
        public override void UpdateDialogModel(CreateValueStreamsDialogConfirmProjectViewModel contextViewModel, CreateValueStreamsDialogCreateProjectDialogModel dialogModel, bool executeAsync)
        {
            //We're going to update all properties by copying the ones from the child dialog.
            contextViewModel.Name = dialogModel.CreateProjectView.Name;
            contextViewModel.ShortName = dialogModel.CreateProjectView.ShortName;
            contextViewModel.XMIFilePath = dialogModel.CreateProjectView.XMIFilePath;
            contextViewModel.CreateAsTemplate = dialogModel.CreateProjectView.CreateAsTemplate;
            // With no organization selected, the first listed one is used; an empty Organizations
            // list makes First() throw InvalidOperationException.
            contextViewModel.SelectedOrganizationName = (dialogModel.CreateProjectView.GetSelectedOrganization() ?? dialogModel.CreateProjectView.Organizations.First()).Name;
            contextViewModel.IsCreateFromTemplate = dialogModel.CreateProjectView.CreateFromTemplate;
            // Always the inverse of CreateFromTemplate, so exactly one of the two flags is true.
            contextViewModel.IsCreateFromFile = !dialogModel.CreateProjectView.CreateFromTemplate;
            contextViewModel.IsMigrationFromOtherSystem = dialogModel.CreateProjectView.IsMigrationFromOtherSystem;
            // Without a selected id, SelectedTemplateName and StereoTypeHierarchy keep whatever
            // values they already had.
            if (dialogModel.CreateProjectView.SelectedTemplateId != null)
            {
                var selectedTemplate = dialogModel.CreateProjectView.ProjectTemplates.FirstOrDefault(t => t.EntityId == dialogModel.CreateProjectView.SelectedTemplateId);

                if (selectedTemplate != null)
                {
                    contextViewModel.SelectedTemplateName = selectedTemplate.Name;
                    contextViewModel.StereoTypeHierarchy = selectedTemplate.StereoTypeHierarchy;
                }
                else
                {
                    // If no template matches the id, the revisions of every template are searched
                    // instead; a revision match sets only the name, so StereoTypeHierarchy is left
                    // unchanged. If nothing matches, neither value is touched.
                    var selectedTemplateRevision = dialogModel.CreateProjectView.ProjectTemplates.SelectMany(pt => pt.ProjectTemplateRevisions).FirstOrDefault(t => t.EntityId == dialogModel.CreateProjectView.SelectedTemplateId);
                    if (selectedTemplateRevision != null)
                    {
                        contextViewModel.SelectedTemplateName = selectedTemplateRevision.Name;
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(CreateValueStreamsDialogConfirmProjectViewModel contextViewModel)
        {
            // QueryDialog dereferences CreateProjectDialog, so the command stays disabled while it
            // is null.
            return base.CanExecute(contextViewModel) && contextViewModel.CreateProjectDialog != null;
        }
    }
}
