/*
 * Opens a glossary entry in the glossary pane that belongs to the active project. Execute first
 * looks for an open pane owned by that project and, if one is found, hands it to
 * ShowGlossaryEntry, which may ask the user about unsaved edits before switching entries.
 * Otherwise Execute gets a new pane model from the glossary service operation, opens it and gives
 * it the entry. Both paths end in SetGlossaryDescription, which selects the entry's description
 * and leaves edit mode. A busy cursor is held for the whole run.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
    [CommandPosition(100)]

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.GlossaryEntry")]

    [DefaultCommand]

    [CommandRequiredAccessRight(AccessKind.Read)]

    public class GlossaryEntryCommandsShowEntryCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Gets the id of model service.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.GlossaryComponent.GlossaryServices.GlossaryService"; }
        }

        /// <summary>
        /// Gets the id of operation.
        /// </summary>
        protected override string OperationId
        {
            get { return "GetGlossary"; }
        }

        /// <summary>
        /// After execution, only the context view model is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>{contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The busy cursor is reset in the finally block, so it is cleared on every early
                // return and on any exception.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
                    typeof (GlossaryWindowModel));

                var activeProject = WorkspaceService.GetActiveProject();

                // Panes are matched on their owner entity id, ignoring version, so a pane opened
                // for another version of the same project is still reused. Panes with no owner id
                // are skipped.
                var glossaryWindowModel =
                    WpfViewService.PaneService.GetPaneViewModels(cur => cur is GlossaryWindowModel &&
                                                                        cur.OwnerEntityId != null &&
                                                                        cur.OwnerEntityId.EqualsIgnoreVersion(activeProject.EntityId))
                        .ToList();

                // If several panes match, only the first is used, and no new pane model is
                // requested.
                if (glossaryWindowModel.Count > 0)
                {
                    ShowGlossaryEntry((GlossaryWindowModel)glossaryWindowModel.FirstOrDefault(), contextViewModel);
                    return;
                }

                // The cast yields null if the operation returns anything other than a glossary
                // window model.
                var viewModelValues = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel)
                    as GlossaryWindowModel;

                var contextDescription =
                    ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(contextViewModel);

                // If either lookup fails, nothing is opened, and the finally block still resets
                // the cursor.
                if (viewModelValues == null || contextDescription == null)
                {
                    return;
                }

                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelValues);
                SetGlossaryDescription(viewModelValues, contextDescription);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Shows a glossary entry
        /// </summary>
        /// <param name="glossaryWindowModel"></param>
        /// <param name="contextViewModel"></param>
        private void ShowGlossaryEntry(GlossaryWindowModel glossaryWindowModel, ViewModel contextViewModel)
        {
            // If the pane already shows this entry (ids compared ignoring version), the method
            // returns without a prompt and without touching history.
            if (glossaryWindowModel.SelectedGlossaryEntryDescription != null &&
                (glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId != null &&
                 glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId)))
            {
                return;
            }

            if (glossaryWindowModel.NeedToConfirmCancelEditing)
            {
                // Yes saves the selected description through the insert-or-update command and then
                // continues. Cancel leaves the pane unchanged. Any other result falls through the
                // switch, so the unsaved edits are dropped and the switch goes ahead.
                switch (ViewModelService.ViewService.ConfirmOrCancel(
                    LocalizationService.Localize("GlossaryWindowModel_MsgBoxQuestion_ConfirmCancelEditing"),
                    LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_ConfirmCancelEditing")))
                {
                    case DialogResult.Yes:

                        if (glossaryWindowModel.SelectedGlossaryEntryDescription != null)
                        {
                            (new GlossaryEntryDescriptionViewInsertOrUpdateDescriptionCommand()).
                                Execute(glossaryWindowModel.SelectedGlossaryEntryDescription, null);
                        }

                        break;

                    case DialogResult.Cancel:
                        return;
                }
            }
            // The following-entries stack is cleared first. Then the entry being left is added to
            // the previous entries, but only if it exists and has an id.
            glossaryWindowModel.ClearGlossaryEntryFollowingStack();

            if (glossaryWindowModel.SelectedGlossaryEntryDescription != null &&
                (glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId != null))
            {
                glossaryWindowModel.AddGlossaryEntryToPreviousGlossaryEntries(glossaryWindowModel.SelectedGlossaryEntryDescription.EntityId);
            }

            // The description is looked up from the context view model, as in Execute.
            var contextDescription =
                ViewModelService.QueryViewModel<GlossaryEntryDescriptionViewModel>(contextViewModel);

            SetGlossaryDescription(glossaryWindowModel, contextDescription);
            WpfViewService.PaneService.OpenInDocumentContentHost(glossaryWindowModel);
        }

        /// <summary>
        /// Sets the glossary entry description
        /// </summary>
        /// <param name="glossaryWindowModel"></param>
        /// <param name="contextViewModel"></param>
        private static void SetGlossaryDescription(GlossaryWindowModel glossaryWindowModel,
            GlossaryEntryDescriptionViewModel contextViewModel)
        {
            // The link goes both ways: the pane selects the description, and the description gets
            // the pane as its parent.
            glossaryWindowModel.SelectedGlossaryEntryDescription = contextViewModel;
            contextViewModel.SetParentViewModel(glossaryWindowModel);

            if (glossaryWindowModel.RichTextEditorIsInEditMode)
            {
                glossaryWindowModel.RichTextEditorIsInEditMode = false;
            }

            // Clearing the flag means the newly shown entry starts with nothing to confirm, so the
            // next switch does not prompt unless it is set again.
            glossaryWindowModel.NeedToConfirmCancelEditing = false;
        }
    }
}
