/*
 * Defines a read-access command tied to the FileProduct entity type that, through its generic
 * base, goes on to a ShowFileProductDialogViewModel. It adds no behaviour of its own beyond
 * reporting itself as never visible.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;



namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{

    [DefaultCommand(ClientKind=Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.ClientKind.Client)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]	
	[CommandPosition(1700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class FileProductCommandsShowCommand : 
		GenericProceedToNextViewCmd<ShowFileProductDialogViewModel>
	{
		#region ViewModelCommand

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool IsVisible(ViewModel contextViewModel)
		{
			// Gives false for every context view model, whatever its state, so visibility never
			// depends on the view model.
			return false;
		}
		#endregion
	}
}
