using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to show a dialog for display the revision of a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
	/// </summary>
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class PatternHistoryEntryViewShowCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternHistoryEntryViewModel>
	{
		/// <summary>
		/// Shows a dialog for the revision of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
		/// </summary>
		public override void Execute(PatternHistoryEntryViewModel contextViewModel, object contextView)
		{
			// The dialog is forced read-only because it shows a past revision, not the current
			// template.
			PatternDialogModel dialog = ViewModelService.QueryViewModel<PatternDialogModel>(contextViewModel);
			dialog.IsReadOnly = true;
			// The close callback runs for any dialog result, so the queried dialog is always
			// released from the factory.
			ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel, delegate(DialogResult result)
			{
				ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog);
			});
		}
		
		/// <summary>
		/// Specifies the content of the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternHistoryEntryViewModel"/> can be loaded.
		/// </summary>
		public override bool CanExecute(PatternHistoryEntryViewModel contextViewModel)
		{
			// Hidden when the session does not create revisions, since there would be no history
			// entry to show.
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;	
		}
	}
}
