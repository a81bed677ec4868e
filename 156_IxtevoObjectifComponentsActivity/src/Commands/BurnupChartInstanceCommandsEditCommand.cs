/*
 * Edits a BurnupChartInstance through GenericUpdateViewWithDialogCmd with a
 * BurnupChartInstanceDialogModel, at position 200 with a Write access right. Every override
 * forwards to the base except SetupDialog. SetupDialog first runs the base setup and then makes
 * the dialog read-only when the dialog model reports no write access.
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

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(200)]        public partial class BurnupChartInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<BurnupChartInstanceDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, BurnupChartInstanceDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected override void SetupDialog(ViewModel contextViewModel, BurnupChartInstanceDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// This check runs after base.SetupDialog, so it reads HasWriteAccessKind as the base
			// left it. With write access, IsReadOnly is left as it was rather than set to false.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
