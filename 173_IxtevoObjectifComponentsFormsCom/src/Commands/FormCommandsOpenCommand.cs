/*
 * Serves as the default command for Form entities: it queries a FormDesignerWindowModel for the
 * context and opens it in the document content host, forcing it read-only when it lacks write
 * access. CanExecute and IsVisible both also demand write access on a non-null context. Visibility
 * further requires FormDesignerWindowData to be available in the current profile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight( AccessKind.Write | AccessKind.All )]
    [CommandPosition(900)]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    [DefaultCommand]
    public class FormCommandsOpenCommand : GenericProceedToNextViewCmd<FormDesignerWindowModel>
    {
        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            var viewModelToShow = this.QueryViewModelToProceed( contextViewModel );

            // A designer model queried without write access is switched to read-only before it is
            // shown, so it opens for viewing only.
            if( !viewModelToShow.HasWriteAccessKind )
                viewModelToShow.IsReadOnly = true;

            PaneService.OpenInDocumentContentHost( viewModelToShow );
        }

        protected override int ViewModelQueryDepth
        {
            get
            {
                // Overrides the query depth used by the base query with the largest int value.
                return int.MaxValue;
            }
        }

		public override bool CanExecute( ViewModel contextViewModel )
		{
			return base.CanExecute(contextViewModel) && ( contextViewModel == null || contextViewModel.HasAccessKind( AccessKind.Write ) );
		}

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) && ProfileCommandFilter.IsAvailableInProfile(typeof(FormDesignerWindowData).FullName) &&
                   (contextViewModel == null || contextViewModel.HasAccessKind(AccessKind.Write));
        }
    }
}
