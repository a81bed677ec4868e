/*
 * Edits an EarnedValueAnalysis through GenericUpdateViewWithDialogCmd with an
 * EarnedValueAnalysisDialogModel, at position 200 with a Write access right. Every override
 * forwards to the base apart from SetupDialog. SetupDialog runs the base setup first and then
 * switches the dialog to read-only when the dialog model reports no write access.
 */
#pragma warning disable 0105

using System.Diagnostics.Contracts;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
#pragma warning restore 0105

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(200)]        public partial class EarnedValueAnalysisCommandsEditCommand : GenericUpdateViewWithDialogCmd<EarnedValueAnalysisDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, EarnedValueAnalysisDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected override void SetupDialog(ViewModel contextViewModel, EarnedValueAnalysisDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// This check follows base.SetupDialog, so it reads HasWriteAccessKind as the base left
			// it. With write access, IsReadOnly is left untouched rather than set to false.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
