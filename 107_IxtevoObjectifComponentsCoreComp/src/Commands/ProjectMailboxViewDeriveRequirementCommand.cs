/*
 * Derives a requirement from the mail description selected in a project mailbox. Execute first
 * shows a select-target dialog, which InitSelectTarget builds from the setting service and narrows
 * to package targets requiring write access. After the user confirms, one of two paths follows,
 * depending on the open-dialog choice in that dialog. Either the requirement service creates the
 * requirement directly, or Init queries a creation dialog that opens in a floating pane.
 * CanExecute hides the command when the derived-requirement command is hidden in the functional
 * scopes of the "Requirement" stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// Derives a requirement from the selected mail.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMailboxViewDeriveRequirementCommand : ViewModelCommand<ProjectMailboxViewModel>
    {
        /// <summary>
        /// These ids cover three server paths: the dialog service query for the creation dialog,
        /// the setting service query for target selection, and the requirement service operation
        /// for creation without a dialog.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string OperationId = "QueryCreateDeriveRequirementFromMailDialogData";
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string WithoutDialogOperationId = "CreateDeriveRequirementFromMail";

        /// <summary>
        /// Queries the select target dialog for the mail.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>A select target dialog model.</returns>
        public SelectTargetDialogModel InitSelectTarget(MailDescriptionViewModel contextViewModel)
        {
            SelectTargetDialogModel dialogData;
            // Make sure all load actions work on a waiting cursor.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // A fresh setting model named after the Mail entity type asks the setting service
                // for the target settings stored for mails.
                var similarSelectTargetSettingViewModel = new SelectTargetSettingViewModel();
                similarSelectTargetSettingViewModel.InitNew();
                similarSelectTargetSettingViewModel.Name = "Ixtevo.Objectif.Components.EntityComponent.Entities.Mail";
                // The direct cast throws InvalidCastException for a result of another type; the
                // finally block still resets the cursor.
                dialogData = (SelectTargetDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextViewModel, similarSelectTargetSettingViewModel, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(), false);
                dialogData.SelectTargetFilter = GetTypeFilter();
                dialogData.IsOpenDialogSelectable = true;
                dialogData.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
                dialogData.RequiredAccessKind = AccessKind.Write;
                // Entries whose target is not an IPackage are removed. ToList copies the selection
                // first, so the removal does not alter the sequence being enumerated.
                dialogData.SettingElementViews.Where(s => s.TargetId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage").ToList().ForEach(i => dialogData.RemoveItemFromSettingElementViews(i));
                // A preselected target that is not a package is cleared, so only a package can
                // stay selected.
                if ((dialogData.SelectedTargetId != null) && (dialogData.SelectedTargetId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"))
                {
                    dialogData.SelectedTargetId = null;
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return dialogData;
        }

        public ViewModel Init(MailDescriptionViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // With no target chosen, no dialog is queried and null is returned, which Execute
            // treats as nothing to open.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }

            ViewModel result;
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The setting element with the chosen target id becomes the input for the dialog
                // query; if none matches, null is passed.
                var selectedModel = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, selectedModel, new List<ViewModel>());
                // Both properties are set through reflection because the result is only known as
                // ViewModel.
                TryUnSetReadOnly(result);
                TrySetIsCreateDerivedFromMailDialog(result);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return result;
        }

        /// <summary>
        /// Sets an IsReadOnly property to false when the runtime type has one. Any exception, such
        /// as from a null model or a property without a setter, is swallowed and leaves the model
        /// unchanged.
        /// </summary>
        private static void TryUnSetReadOnly(ViewModel dialogModel)
        {
            try
            {
                var prop = dialogModel.GetType().GetProperty("IsReadOnly");
                if (prop != null)
                {
                    prop.SetValue(dialogModel, false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same reflection pattern as TryUnSetReadOnly to set
        /// IsCreateDerivedFromMailDialog to true, also swallowing any exception.
        /// </summary>
        private static void TrySetIsCreateDerivedFromMailDialog(ViewModel dialogModel)
        {
            try
            {
                var prop = dialogModel.GetType().GetProperty("IsCreateDerivedFromMailDialog");
                if (prop != null)
                {
                    prop.SetValue(dialogModel, true);
                }
            }
            catch
            {
            }
        }

        public override void Execute(ProjectMailboxViewModel contextViewModel, object contextView)
        {
            // Without a selected description there is no mail to derive from, so the command does
            // nothing.
            if (contextViewModel?.SelectedMailDescription == null)
            {
                return;
            }
            
            try
            {
                var selectTargetModel = InitSelectTarget(contextViewModel.SelectedMailDescription);

                // Only a confirmed target dialog continues; a cancelled dialog ends the command
                // here.
                if (ViewModelService.ViewService.ShowDialog(selectTargetModel, contextView))
                {
                    // InitSelectTarget sets IsOpenDialogSelectable to true, so the branch depends
                    // on whether the user asked to open the creation dialog.
                    if (selectTargetModel.IsOpenDialogSelectable && !selectTargetModel.IsOpenDialog)
                    {
                        CreateWithoutDialog(contextViewModel.SelectedMailDescription, selectTargetModel);
                    }
                    else
                    {
                        var dialogModel = Init(contextViewModel.SelectedMailDescription, selectTargetModel);
                        if (dialogModel != null)
                        {
                            WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from any step, including the service calls, are reported to the error
                // provider instead of propagating.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // The active project is the operation context; the mail itself is used only when there
            // is no active project.
            var contextElementViewModel = WorkspaceService.GetActiveProject() ?? contextViewModel;
            var mailViewmodel = new SimpleElementViewModel();
            // A lightweight element model carries only the mail's entity id.
            mailViewmodel.Init(contextViewModel.EntityId, null);

            var inputViewModels = new List<ViewModel>()
            {
                mailViewmodel,
                selectTargetDialog,
            };

            // The inputs are the mail element followed by the select-target dialog with its chosen
            // target, with an empty additional input.
            ViewModelService.ExecuteOperation(WithoutDialogModelServiceId, WithoutDialogOperationId, contextElementViewModel, inputViewModels, new List<ViewModel>());
        }

        public override bool CanExecute(ProjectMailboxViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // If no "Requirement" stereotype is cached, the command stays available. Otherwise it
            // is available unless the derived-requirement command is in that stereotype's hidden
            // command list.
            var packageStereotype = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache("Requirement");
            return packageStereotype == null || IsCommandAvailableInFunctionalScopes("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands.RequirementCommandsCreateDerivedRequirementCommand", packageStereotype.Id);
        }

        private static bool IsCommandAvailableInFunctionalScopes(string commandName, string stereoTypeId)
        {
            var commandTypeNames = ApplicationService.WorkspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(stereoTypeId);
            // The command name is matched exactly against the cached hidden command names for the
            // stereotype.
            return !commandTypeNames.Contains(commandName);
        }

        private static Filter GetTypeFilter()
        {
            // The filter covers all IElement collections, and its single IsOfType condition
            // restricts the target picker to packages.
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            filter.Condition = condition;

            return filter;
        }
    }
}
