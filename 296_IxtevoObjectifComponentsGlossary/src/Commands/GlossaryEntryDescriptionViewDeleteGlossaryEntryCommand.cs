/*
 * Deletes the glossary entry behind a description view through DeleteViewCmd, at menu position 300
 * and only with delete rights. Every override here just returns or calls its base counterpart, so
 * the async choice, enablement, confirmation texts and the delete itself all come from the base
 * class.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class GlossaryEntryDescriptionViewDeleteGlossaryEntryCommand : DeleteViewCmd<GlossaryEntryDescriptionViewModel>
	{
		protected override bool GetExecuteAsync(GlossaryEntryDescriptionViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(GlossaryEntryDescriptionViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(GlossaryEntryDescriptionViewModel contextViewModel, object? contextView)
		{
			return base.GetConfirmCaption(contextViewModel, contextView);
		}

		protected override string GetConfirmQuestion(GlossaryEntryDescriptionViewModel contextViewModel, object? contextView)
		{
			return base.GetConfirmQuestion(contextViewModel, contextView);
		}

		public override void Execute(GlossaryEntryDescriptionViewModel contextViewModel, object? contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
