/*
 * Recalculates the user board tiles by running the board service's tile operation through the base
 * ExecuteCmd flow. Execute wraps the base call in a wait cursor, logs any exception through
 * ErrorProvider instead of rethrowing it, and resets the cursor in a finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
	[CommandPosition(300)]
	public class UserBoardViewUpdateAllTilesCommand : ExecuteCmd<UserBoardViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService";

		protected override string OperationId => "CalculateUserBoardTiles";

		/// <summary>
		/// Only the context board is listed for refresh after the operation.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(UserBoardViewModel contextViewModel)
		{
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		/// <summary>
		/// Keeps the base decision between synchronous and asynchronous execution unchanged.
		/// </summary>
		protected override bool GetExecuteAsync(UserBoardViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(UserBoardViewModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UserBoardViewModel));
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception ex)
			{
				// Only the message and the exception are logged, and the command returns normally.
				ErrorProvider.Instance.LogError(ex.Message, ex);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
