/*
 * Opens the user dialog for a value stream through the generic dialog command, after checking that
 * the value stream has an assigned project. A missing project raises a localized exception. Any
 * exception here, including one from base.Execute, is written to the output as an error message
 * instead of propagating.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class ValueStreamCommandsOpenUserDialogCommand : GenericUpdateViewWithDialogCmd<ValueStreamUserDialogModel>
	{
		/// <summary>
		/// GetExecuteAsync and SetupDialog pass straight through to the base.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ValueStreamUserDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			try
			{
				if ((contextViewModel as ValueStreamsViewValueStreamViewModel).ValueStreamProject == null)
				{
					throw new Exception(LocalizationService.Localize("ValueStreamUserDialog_No_Assigned_Project"));
				}

				base.Execute(contextViewModel, contextView);
			}
			catch (Exception e)
			{
				OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, e.Message);
			}
			
		}

		protected override void SetupDialog(ViewModel contextViewModel, ValueStreamUserDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
		}
	}
}
