/*
 * Edit command for Form entities that queries a FormEditDialogModel, shows it modally, saves the
 * changes on acceptance, and can then open the form designer. Execute builds its own flow so that,
 * once the dialog is disposed, it refreshes the cached view models of both the previous and the
 * newly selected context stereotype. If the user accepted and asked for it, it then opens a
 * FormDesignerWindowModel for the form, either floating or in the document host. SetupDialog makes
 * the dialog read-only when write access is missing. CanExecute and IsVisible both also require
 * read access on a non-null context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Read | AccessKind.Write )]
    [CommandPosition( 100 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    public class FormCommandsEditCommand : GenericUpdateViewWithDialogCmd<FormEditDialogModel>
    {
        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // A null dialog model ends the command without showing anything.
            FormEditDialogModel dialogModel = QueryDialog( contextViewModel );

            if( dialogModel == null )
            {
                return;
            }

            // Set inside the try so that the designer step after the finally block runs only for
            // an accepted dialog.
            bool dialogAccepted;
            try
            {
                if( ViewModelService.ViewService.ShowDialog( dialogModel, contextView ) )
                {
                    bool executeAsync = GetExecuteAsync( contextViewModel, dialogModel );
                    UpdateDialogModel( contextViewModel, dialogModel, executeAsync );
                    dialogAccepted = true;
                }
                else
                {
                    OnCancelDialog( dialogModel );
                    dialogAccepted = false;
                }
            }
            finally
            {
                // Runs whether the dialog was accepted, cancelled or threw, so the dialog model is
                // always disposed.
                OnDisposeDialog( dialogModel );
            }

            // The stereotype refresh runs for accepted and cancelled dialogs alike. It is not
            // reached if the update above threw.
            if( dialogModel != null )
                UpdateStereoTypesInCache( dialogModel.ContextStereoTypeName, dialogModel.NewlySelectedContextStereoTypeName );

            if( dialogAccepted && dialogModel != null && dialogModel.OpenFormDesigner )
            {
                // Prefers a Form id among the deviance command context ids. If none matches, the
                // context view model's own EntityId is used.
                EntityId formEntityId = contextViewModel.DevianceCommandContextEntityIds.FirstOrDefault( entityId => entityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" ) ?? contextViewModel.EntityId;
                FormDesignerWindowModel designerWindowModel = ViewModelService.QueryViewModel<FormDesignerWindowModel>( formEntityId, int.MaxValue );
                // The auto-generator choice from the dialog is passed to the designer before its
                // pane is opened.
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

        protected override void SetupDialog( ViewModel contextViewModel, FormEditDialogModel dialogModel )
        {
            base.SetupDialog( contextViewModel, dialogModel );

            // Without write access the dialog is still shown, but read-only.
            if( !dialogModel.HasWriteAccessKind )
            {
                dialogModel.IsReadOnly = true;
            }

        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel, FormEditDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // A null context passes the read check, so in that case only the base result decides.
            return base.CanExecute( contextViewModel ) && ( contextViewModel == null || contextViewModel.HasAccessKind( AccessKind.Read ) );
        }

        public override bool IsVisible( ViewModel contextViewModel )
        {
            // Also hidden when the form edit dialog data type is not available in the current
            // profile.
            return ( base.IsVisible( contextViewModel )
                && ProfileCommandFilter.IsAvailableInProfile( typeof( FormEditDialogData ).FullName )
                && ( contextViewModel == null || contextViewModel.HasAccessKind( AccessKind.Read ) ) );
        }

        /// <summary>
        /// Collects at most two stereotype view models from the workspace cache: the previous
        /// context stereotype and, if its name differs, the newly selected one. Blank names and
        /// cache misses are skipped. Example: old "A" and new "A" give one entry; old "A" and new
        /// "B" give two.
        /// </summary>
        private void UpdateStereoTypesInCache( string contextStereoTypeName, string newContextStereoTypeName )
        {
            IList<ViewModel> stereotypeViewModels = new List<ViewModel>();
            if( !string.IsNullOrWhiteSpace( contextStereoTypeName ) )
            {
                var contextStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache( contextStereoTypeName );
                if( contextStereoType != null ) stereotypeViewModels.Add( contextStereoType );
            }

            if( !string.IsNullOrWhiteSpace( newContextStereoTypeName ) && contextStereoTypeName != newContextStereoTypeName )
            {
                var newContextStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache( newContextStereoTypeName );
                if( newContextStereoType != null ) stereotypeViewModels.Add( newContextStereoType );
            }

            // Called even when the list is empty.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren( stereotypeViewModels );
        }
    }
}
