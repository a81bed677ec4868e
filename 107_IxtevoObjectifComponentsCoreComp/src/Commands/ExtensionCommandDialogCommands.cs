/*
 * Provides three commands for the extension command entity. The edit command opens the entity's
 * dialog and makes it read-only when the active project lacks write access. The delete command is
 * disabled under that same condition and builds a localized confirmation question. The select
 * command runs inside the edit dialog: it asks a browser service for an element-selection dialog
 * that opens at the current extension and is narrowed by a filter. On a choice, it copies the
 * chosen extension, a default name and a matching stereotype back into the dialog model.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    #region Commands for entity type: ExtensionCommand

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionCommand.
    /// </summary>

    [CommandPosition(700)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ExtensionCommandViewEditCommand : UpdateViewWithDialogCmd<ExtensionCommandViewModel, ExtensionCommandDialogModel>
    {
        public override void Execute(ExtensionCommandViewModel contextViewModel, object contextView)
        {
            // call base implementation to open the dialog
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ExtensionCommandViewModel contextViewModel, ExtensionCommandDialogModel dialogModel)
        {
            // The base setup runs first, and the read-only flag is assigned after it, so this
            // check decides the flag's final value here.
            base.SetupDialog(contextViewModel, dialogModel);
            // disable Ok button if no write access
            var activeProject = WorkspaceService.GetActiveProject();
            // The order of the checks matters: a null project is tested before EntityId is read,
            // and a null EntityId before HasWriteAccessKind is called. Any one of the three
            // failing makes the dialog read-only.
            dialogModel.IsReadOnly = activeProject == null
                                     || activeProject.EntityId == null
                                     || !activeProject.EntityId.HasWriteAccessKind();
        }
    }

    #endregion // Commands for entity type: ExtensionCommand

    #region Commands for entity type: ExtensionCommand

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionCommand.
    /// </summary>

    [CommandPosition(800)]
    public class ExtensionCommandViewDeleteCommand : DeleteViewCmd<ExtensionCommandViewModel>
    {
        /// <inheritdocs />
        protected override bool GetExecuteAsync(ExtensionCommandViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdocs />
        public override bool CanExecute(ExtensionCommandViewModel contextViewModel)
        {
            // disable menu entry (ButtonEnabled) if no write access
            var activeProject = WorkspaceService.GetActiveProject();
            // Same write-access rule as the edit command, but here it disables the menu entry
            // instead of making a dialog read-only.
            var isReadOnly = activeProject == null
                             || activeProject.EntityId == null
                             || !activeProject.EntityId.HasWriteAccessKind();

            // Both the base condition and write access must hold for the command to be enabled.
            return base.CanExecute(contextViewModel) && !isReadOnly;
        }

        #region Confirm dialog

        /// <inheritdocs />
        protected override string GetConfirmCaption(ExtensionCommandViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ExtensionCommandsDeleteExtensionCommand_ConfirmCaption");
        }

        /// <inheritdocs />
        protected override string GetConfirmQuestion(ExtensionCommandViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("ExtensionCommandsDeleteExtensionCommand_ConfirmQuestion");
            // A localized result starting with "@" is replaced by the built-in English template.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // The template must hold a {0} placeholder for the name; for a name "Build" the
            // fallback yields "Are you sure you want to delete Build?".
            return string.Format(question, contextViewModel.Name);
        }

        #endregion Confirm dialog

        /// <inheritdocs />
        public override void Execute(ExtensionCommandViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }

    #endregion // Commands for entity type: ExtensionCommand

    #region Commands for entity type: ExtensionCommand

    /// <summary>
    /// Implementation of SelectCommandGenericViewModel for entity type: ExtensionCommand.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class ExtensionCommandDialogSelectExtensionCommand : SelectFromDialogAndProcessCmd<ExtensionCommandDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Identifiers of the service and operation the base select command works with.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <inheritdocs />
        protected override ViewModel GetInputViewModel(ExtensionCommandDialogModel contextViewModel)
        {
            // The query input carries the entity id of the dialog's current extension. Extension
            // must not be null here, or reading EntityId throws.
            var queryInfo = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.Extension.EntityId
            };
            queryInfo.InitNew();

            return queryInfo;
        }

        protected override void SetupDialog(ExtensionCommandDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only extension view models are accepted as a selection, and reset is turned off.
            dialogModel.AddValidViewModelType(typeof(ExtensionViewModel));
            dialogModel.IsResetDisabled = true;
            // When a preloaded id is present, the browser tree is expanded to that element.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ExtensionCommandDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // With nothing selected, the dialog model is left unchanged. Both paths return null,
            // so the method works only through its changes to contextViewModel.
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            var selectedExtension = ViewModelService.QueryViewModel<ExtensionContextTypeViewModel>(dialogModel.SelectedElement);
            contextViewModel.Extension = selectedExtension;
            // A name the user has already entered is kept; only a null or empty name takes the
            // extension's name.
            if (string.IsNullOrEmpty(contextViewModel.Name))
            {
                contextViewModel.Name = selectedExtension.Name;
            }
            // The stereotype is replaced when none is set, or when the current one is neither
            // equal to the extension's context stereotype nor below it. A null StereoTypeId
            // short-circuits before .Id is read.
            if (contextViewModel.StereoTypeId == null || !IsStereoTypeEqualOrSubStereoType(selectedExtension.ContextStereoTypeId.Id, contextViewModel.StereoTypeId.Id))
            {
                var tempName = selectedExtension.ContextStereoTypeName;
                contextViewModel.StereoTypeId = selectedExtension.ContextStereoTypeId;
                contextViewModel.StereoTypeName = tempName;
            }

            return null;
        }

        /// <summary>
        /// This is a prefix test on hierarchical ids from the workspace menu cache. For a parent id
        /// "A.B", a child id "A.B.C" starts with it and returns true, while "A.C" returns false.
        /// </summary>
        private bool IsStereoTypeEqualOrSubStereoType(string parentStereoTypeId, string stereoTypeId)
        {
            var parentHierarchicalId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(parentStereoTypeId);
            return ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(stereoTypeId).StartsWith(parentHierarchicalId);
        }

        /// <inheritdocs />
        protected override IEnumerable<Filter> GetFilters(ExtensionCommandDialogModel contextViewModel)
        {
            // One filter over every collection of elements. Its three predicates are chained, each
            // joined to the previous one by its own operator; the first has none.
            var queryComplexInfo = new Filter();
            queryComplexInfo.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            queryComplexInfo.CollectionName = "*";
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyIsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", CombinationOperatorToPreviousCondition = Operator.OR });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", CombinationOperatorToPreviousCondition = Operator.AND });
            queryComplexInfo.Condition = condition;
            // Because of yield, the filter is only built when the caller enumerates the result.
            yield return queryComplexInfo;
        }
    }

    #endregion // Commands for entity type: ExtensionCommand
}
