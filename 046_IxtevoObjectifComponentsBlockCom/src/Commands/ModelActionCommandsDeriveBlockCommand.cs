/*
 * Derives a block from a model activity element in two stages. Execute first builds a
 * target-selection dialog through the setting service and shows it, then branches on the user's
 * choice. If the open-dialog option was offered but left unchecked, CreateWithoutDialog sends the
 * chosen target straight to the block service. Otherwise Init asks the block dialog service for a
 * pre-filled block dialog and shows it. InitSelectTarget must run before Init or
 * CreateWithoutDialog, since both read the selection from its dialog, and Execute removes every
 * dialog model it created from the view model factory at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(0)]
    [GenericeCommandForEntityType(Id="Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement")]
    [CommandRequiredAccessRight(Kind=Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.ChangeState)]
    [CommandCreatingTypes(TypeNames="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public class ModelActionCommandsDeriveBlockCommand : GenericViewModelCommand 
    {
        /// <summary>
        /// Three service and operation id pairs: the block dialog service builds the block dialog
        /// in Init, the setting service builds the target-selection dialog in InitSelectTarget, and
        /// the block service creates the block directly in CreateWithoutDialog.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDialogService";
        private const string OperationId = "QueryCreateFromModelActActionDerivedBlockDialogData";
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService";
        private const string WithoutDialogOperationId = "CreateFromModelActActionDerivedBlock";

        /// <summary>
        /// Returns null when the setting service answers with anything other than a
        /// SelectTargetDialogModel, because the as cast yields null then.
        /// </summary>
        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The finally block resets the wait cursor, so a failing query still restores it.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            SelectTargetDialogModel selectTargetDialog;
            try
            {
                // A fresh setting view model whose Name is the block type name is the settings
                // argument of the select-target query.
                var selectTargetSettingViewModel = new SelectTargetSettingViewModel();
                selectTargetSettingViewModel.InitNew(null);
                selectTargetSettingViewModel.Name = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";
                selectTargetDialog = ViewModelService.ExecuteOperation(
                    SettingServiceId,
                    QuerySelectTargetOperationId,
                    contextViewModel,
                    DevianceContextEntityId,
                    selectTargetSettingViewModel,
                    Enumerable.Empty<Filter>(),
                    Enumerable.Empty<ViewModel>(),
                    false) as SelectTargetDialogModel;
                // The target list is limited to packages through GetTypeFilter.
                // IsOpenDialogSelectable offers the open-dialog choice that Execute later reads to
                // pick a creation path.
                if (selectTargetDialog != null)
                {
                    selectTargetDialog.SelectTargetFilter = GetTypeFilter();
                    selectTargetDialog.IsOpenDialogSelectable = true;
                    selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            return selectTargetDialog;
        }
        
        /// <summary>
        /// Returns null when no target was selected. Otherwise it returns the block dialog built
        /// for the setting element whose TargetId matches the selection; if none matches,
        /// FirstOrDefault passes null as the setting argument.
        /// </summary>
        public BlockDialogModel Init(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                BlockDialogModel dialogModel;
                try
                {
                    var settingElementViewModel = selectTargetDialog.SettingElementViews.
                        FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                    dialogModel = ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        OperationId,
                        contextViewModel,
                        DevianceContextEntityId,
                        settingElementViewModel,
                        new List<ViewModel>(),
                        false) as BlockDialogModel;
                    dialogModel.IsCreateFromActivityActionDerivedBlockDialog = true;
                    dialogModel.IsReadOnly = false;

                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
                return dialogModel;
            }
            return null;
        }
        
        /// <summary>
        /// Searches every collection (CollectionName "*") of IElement entities and keeps only those
        /// that the IsOfType predicate matches against IPackage.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            var filter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            filter.Condition = combinedCondition;
            return filter;
        }
        
        /// <summary>
        /// Any exception is reported to ErrorProvider instead of being thrown. The finally block
        /// removes both dialog models from the factory whether the flow completed, was cancelled or
        /// failed.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectTargetDialogModel selectTargetDialog = null;
            BlockDialogModel dialogModel = null;

            try
            {
                selectTargetDialog = InitSelectTarget(contextViewModel);
                var result = ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView);
                // A false result means the target dialog was cancelled, so nothing is created.
                if (result)
                {
                    // Direct creation runs only when the open-dialog choice was offered and left
                    // unchecked; every other accepted case takes the block dialog path.
                    if (selectTargetDialog.IsOpenDialogSelectable && !selectTargetDialog.IsOpenDialog)
                    {
                        CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                    else
                    {
                        dialogModel = Init(contextViewModel, selectTargetDialog);
                        if (dialogModel != null)
                        {
                            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                if (selectTargetDialog != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetDialog);
                }
                if (dialogModel != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                }
            }
        }
        
        /// <summary>
        /// The operation runs against the active project, or against the context view model when
        /// there is none. Its parameters are, in order, a SimpleElementViewModel initialised with
        /// DevianceContextEntityId and then the selection dialog.
        /// </summary>
        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            var packageViewModel = WorkspaceService.GetActiveProject() ?? contextViewModel;
            var parentViewModel = new SimpleElementViewModel();
            parentViewModel.Init(DevianceContextEntityId, null);
            var parameterViewModels = new List<ViewModel>{ parentViewModel, selectTargetDialog };
            ViewModelService.ExecuteOperation(
                WithoutDialogModelServiceId, WithoutDialogOperationId, packageViewModel, parameterViewModels, new List<ViewModel>());
        }
    }
}
