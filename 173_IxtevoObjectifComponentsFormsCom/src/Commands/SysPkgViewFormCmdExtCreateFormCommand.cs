/*
 * Create command on packages that produces a new Form. It initialises a FormEditDialogModel preset
 * to edit element properties, shows it, inserts the accepted model and queries back the created
 * form. After creation it refreshes the cached view model of the newly selected context
 * stereotype, so a stereotype added from the dialog appears in the package tree. When the dialog
 * asks for it, it opens the form designer on the new form, either floating or in the document
 * host. Cancelling calls OnCancelDialog. CanExecute and IsVisible also require create access, and
 * IsVisible checks the profile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Create )]
    [CommandPosition( 100 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    public class SysPkgViewFormCmdExtCreateFormCommand : GenericCreateViewWithDialogAndProceedCmd<FormEditDialogModel, FormDesignerWindowModel>
    {
        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // InitDialog returns null when the base class does, and then nothing is shown.
            FormEditDialogModel dialogModel = InitDialog( contextViewModel );

            if( dialogModel == null )
            {
                return;
            }

            if( ViewModelService.ViewService.ShowDialog( dialogModel, contextView ) )
            {
                // The accepted dialog model is removed from the factory before it is used for the
                // insert.
                ViewModelFactory.RemoveViewModelInstanceFromFactory( dialogModel, true );

                var createdFormModel = ViewModelService.InsertViewModelAndQueryResult<FormEditDialogModel>( dialogModel );

                //INFO: We have to refresh the context stereotype, because a new stereotype could be created using the add stereotype commands
                //and this new stereotype should be visible within the packages tree directly
                if( createdFormModel != null )
                {
                    // Only a stereotype found in the cache is refreshed.
                    var stereotypeViewModel = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache( dialogModel.NewlySelectedContextStereoTypeName );
                    if( stereotypeViewModel != null )
                    {
                        ViewModelService.RefreshViewModel( stereotypeViewModel );
                    }
                }

                // The designer opens only when the insert returned a model and CanProceed, which
                // is the dialog's OpenFormDesigner flag, is true.
                if( createdFormModel != null && CanProceed( contextViewModel, dialogModel ) )
                {
                    FormDesignerWindowModel designerWindowModel = ViewModelService.QueryViewModel<FormDesignerWindowModel>( createdFormModel, int.MaxValue );
                    // The auto-generator choice is copied to the designer before its pane is
                    // opened, as in the edit command.
                    designerWindowModel.OpenWithAutoGenerator = dialogModel.OpenDesignerWithAutoGenerator;

                    if( dialogModel.OpenDesignerInFloatingPane )
                    {
                        WpfViewService.PaneService.OpenFloatingPane( designerWindowModel );
                    }
                    else
                    {
                        WpfViewService.PaneService.OpenInDocumentContentHost( designerWindowModel );
                    }
                }
            }
            else
            {
                // No insert or refresh happens on cancel.
                OnCancelDialog( dialogModel );
            }
        }

        public override FormEditDialogModel InitDialog( ViewModel contextViewModel )
        {

            var formEditDialogModel = base.InitDialog( contextViewModel );
            if( formEditDialogModel != null )
            {
                // Every dialog built here starts with the EditElementProperties usage kind.
                formEditDialogModel.FormUsageKind = EntityComponent.EntityEnums.FormUsageKind.EditElementProperties;
            }

            return formEditDialogModel;
        }

        public override bool CanProceed( ViewModel contextViewModel, FormEditDialogModel dialogModel )
        {
            // Ignores the context and depends only on the user's choice in the dialog.
            return dialogModel.OpenFormDesigner;
        }

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // A null context skips the create-access check.
            return base.CanExecute( contextViewModel ) && ( contextViewModel == null || contextViewModel.HasAccessKind( AccessKind.Create ) );
        }

        public override bool IsVisible( ViewModel contextViewModel )
        {
            return ( base.IsVisible( contextViewModel )
                && ProfileCommandFilter.IsAvailableInProfile( typeof( FormEditDialogData ).FullName )
                && ( contextViewModel == null || contextViewModel.HasAccessKind( AccessKind.Create ) ) );
        }
    }
}
