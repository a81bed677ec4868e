/*
 * Creates a Form for editing query filters from a package and, when asked, opens the form designer
 * for it. InitDialog takes the base dialog, marks its usage as EditQueryFilter and turns the auto
 * generator on. Execute shows the dialog modally. On confirmation it removes the dialog from the
 * factory, inserts it and queries the result back, and refreshes the stereotype that was chosen.
 * It then opens the designer, docked or floating, if OpenFormDesigner is set. A cancelled dialog
 * goes to OnCancelDialog. CanExecute and IsVisible both add a Create access check, and IsVisible
 * also requires FormEditDialogData to be available in the profile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Form")]
    public class SysPkgViewFormCmdExtCreateQueryInstanceFormCommand :
        GenericCreateViewWithDialogAndProceedCmd<FormEditDialogModel, FormDesignerWindowModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // A null dialog model from InitDialog ends the command silently.
            if (dialogModel == null) return;

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // The dialog model is removed from the factory before the insert, but it is still
                // read afterwards for the stereotype name and the designer options.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

                FormEditDialogModel result = ViewModelService.InsertViewModelAndQueryResult<FormEditDialogModel>(dialogModel);
                if (result != null)
                {
                    // The stereotype is looked up in the same cache that
                    // FormCommandsOpenQueryCommand.IsVisible reads, and it is refreshed only when
                    // found.
                    var stereotype = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(dialogModel.NewlySelectedContextStereoTypeName);
                    if (stereotype != null)
                    {
                        ViewModelService.RefreshViewModel(stereotype);
                    }
                }

                // A failed insert that returns null skips the designer even when the user asked to
                // open it.
                if (result != null && CanProceed(contextViewModel, dialogModel))
                {
                    // The designer is queried from the inserted result. Its auto generator flag
                    // comes from the dialog, where InitDialog set it to true unless the user
                    // changed it.
                    FormDesignerWindowModel designerWindowModel = ViewModelService.QueryViewModel<FormDesignerWindowModel>(result);
                    designerWindowModel.OpenWithAutoGenerator = dialogModel.OpenDesignerWithAutoGenerator;
                    if (dialogModel.OpenDesignerInFloatingPane)
                    {
                        WpfViewService.PaneService.OpenFloatingPane(designerWindowModel, true);
                    }
                    else
                    {
                        WpfViewService.PaneService.OpenInDocumentContentHost(designerWindowModel);
                    }
                }
            }
            else
            {
                OnCancelDialog(dialogModel);
            }
        }

        public override FormEditDialogModel InitDialog(ViewModel contextViewModel)
        {
            var dialogModel = base.InitDialog(contextViewModel);
            if (dialogModel != null)
            {
                // The usage kind is set only on a non-null base dialog, so a null result passes
                // through unchanged.
                dialogModel.FormUsageKind = FormUsageKind.EditQueryFilter;
                dialogModel.OpenDesignerWithAutoGenerator = true;
            }
            return dialogModel;
        }

        public override bool CanProceed(ViewModel contextViewModel, FormEditDialogModel dialogModel)
        {
            // Proceeding depends only on the dialog's OpenFormDesigner flag. The context is
            // ignored.
            return dialogModel.OpenFormDesigner;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // A null context skips the Create check, so only the base rule applies.
            return base.CanExecute(contextViewModel) && (contextViewModel == null || contextViewModel.HasAccessKind(AccessKind.Create));
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // All three checks must pass. As in CanExecute, a null context bypasses the Create
            // access check.
            return base.IsVisible(contextViewModel)
                    && ProfileCommandFilter.IsAvailableInProfile(typeof(FormEditDialogData).FullName)
                    && (contextViewModel == null || contextViewModel.HasAccessKind(AccessKind.Create));
        }
    }
}
